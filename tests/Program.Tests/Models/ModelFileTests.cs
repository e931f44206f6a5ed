/*
 * Tests the file-backed parts of the models: the calibration averages by measurement mode, the
 * session log that SensorViewModelLoggingHelper writes and SensorViewModelLoggingHelperStatic
 * reads back, the logging switch, the settings file, and the calibration temp store. The logging
 * tests pass LogSettings, an in-memory ISettingsService, so their files land in the per-test temp
 * folder. The settings test works on the real settings file and restores it in a finally block.
 */
using ControlSoftware.Helper.Settings;
using ControlSoftware.Models;
using ControlSoftware.Models.Helper;
using ControlSoftware.Models.LCPB;
using ControlSoftware.Models.XCRX;
using ControlSoftware.ViewModels;
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;

namespace Program.Tests.Models
{
    /// <summary>
    /// Settings, model files and session logs; the tests write below their own temporary folder, except the settings test,
    /// which uses the program's own settings file and leaves it as it found it.
    /// Shares the collection of the tests that change global state (AppMode, the settings).
    /// </summary>
    [Collection("AppMode")]
    public class ModelFileTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so every test gets its own temporary
        /// folder, and Dispose then removes it recursively.
        /// </summary>
        private readonly string folder = Directory.CreateTempSubdirectory().FullName;

        public void Dispose() => Directory.Delete(folder, true);

        /// <summary>Settings that point the session log at the test folder.</summary>
        private class LogSettings(string path, string loggingMode) : ISettingsService
        {
            public string SettingsFilePath => string.Empty;
            public System.Collections.ObjectModel.ReadOnlyDictionary<SettingsKey, SettingsModelItem> SettingsItems => null;
            public void ResetSettings() { }
            public SettingsItemViewModel ResetSettings(SettingsKey key) => null;
            public SettingsItemViewModel SaveSettings(SettingsKey key, string value) => null;
            /// <summary>
            /// Only ViewModelLogPath returns the path; every other key, ViewModelLoggingMode
            /// included, returns the logging mode string.
            /// </summary>
            public string GetStringValue(SettingsKey key) => key == SettingsKey.ViewModelLogPath ? path : loggingMode;
            public bool GetBoolValue(SettingsKey key) => false;
            /// <summary>
            /// Integer keys parse that mode string, so a LogSettings given a non-numeric mode would
            /// throw here.
            /// </summary>
            public int GetIntValue(SettingsKey key) => int.Parse(GetStringValue(key));
        }

        [Fact]
        public void PwmTwoPointAverages_FollowTheMeasurementMode()
        {
            var model = new PwmTwoPointCalibrationModel { MeasurementMode = MeasurementMode.capaTEC4 };
            model.LowerValues.MeasuredValuescapaTEC4.AddRange([new ValueModel { CValue = 100 }, new ValueModel { CValue = 300 }]);
            model.UpperValues.MeasuredValuescapaTEC2.Add(new ValueModel { CValue = 900 });

            // The capaTEC4 mode selects the capaTEC4 lists. The lower average is (100 + 300) / 2 =
            // 200, and the upper one is 0 because its capaTEC4 list is empty, while the capaTEC2
            // upper average still reads 900.
            Assert.Equal((200L, 0L, 900L), (model.LowerAverageByMode(), model.UpperAverageByMode(), model.UpperAveragecapaTEC2));
            // The with expression copies the model under another mode, and under SELF_RAW the
            // lower average is expected to be 0 although capaTEC4 values are present.
            Assert.Equal(0L, (model with { MeasurementMode = MeasurementMode.SELF_RAW }).LowerAverageByMode());
        }

        [Fact]
        public void SessionLog_WritesViewModelAndItems_AndReadsTheItemsBack()
        {
            // Mode "2" is one that IsLoggingEnabled accepts, as the next test shows.
            var settings = new LogSettings(Path.Combine(folder, "log"), "2");
            var service = new SensorMeasurementItemService<XCRXSensorMeasurementItem>();
            var start = new DateTime(2024, 5, 6, 7, 8, 10);
            service.AddItem(new XCRXMeasurementItem(start, 21.5f, new XCRX_OutputValue(100, 10, 21.5f)), start, false);
            // The second item comes 1500 ms after the first, and the log must keep that gap as its
            // TS.
            service.AddItem(new XCRXMeasurementItem(start, 21.5f, new XCRX_OutputValue(200, 20, 21.5f)), start.AddMilliseconds(1500), false);

            using (var helper = new SensorViewModelLoggingHelper<object>(settings, "QCRB001D"))
            {
                helper.CreateSensorViewModelJson(new { SensorNo = 3, SampleRate = 500, Name = "QCRB001D" });
                // Every item goes to the .log file, but only the latest item goes to the .chart
                // file, so the chart later holds a single entry.
                service.SensorMeasurementItems.ForEach(i => helper.AppendMeasurementDataTo(SensorViewModelLoggingHelperStatic.SensorViewModelLoggingType.Log, i));
                helper.AppendMeasurementDataTo(SensorViewModelLoggingHelperStatic.SensorViewModelLoggingType.Chart, service.ActualSensorMeasurementItem);
                helper.OpenCloseLogFilesAsync(false, SensorViewModelLoggingHelperStatic.SensorViewModelLoggingType.Log).Wait();
            }

            // The helper picks the file name, so the test finds the one .vm file and derives the
            // .log and .chart names from the same base.
            string baseName = Path.Combine(settings.GetStringValue(SettingsKey.ViewModelLogPath), Path.GetFileNameWithoutExtension(Directory.GetFiles(Path.Combine(folder, "log"), "*.vm").Single()));
            var model = SensorViewModelLoggingHelperStatic.GetModelData(baseName + ".vm");
            var items = (baseName + ".log").ToMeasurementItems<XCRXSensorMeasurementItem>();
            var set = new SensorViewModelLoggingFileResult { VmFileName = baseName + ".vm", LogFileName = baseName + ".log", ChartFileName = baseName + ".chart" };

            Assert.Equal((3, 500, "QCRB001D"), (SensorViewModelLoggingHelperStatic.GetSensorNo(model), SensorViewModelLoggingHelperStatic.GetSampleRate(model), SensorViewModelLoggingHelperStatic.GetSensorName(model)));
            Assert.Equal(new[] { 100.0, 200.0 }, items.Select(i => i.Capacitive));
            Assert.Equal(TimeSpan.FromMilliseconds(1500), items[1].TS);
            Assert.Single((baseName + ".chart").ToMeasurementItems<XCRXSensorMeasurementItem>());
            // AreAllFilesPresent checks the three names in the set, and once the chart file is
            // deleted it lists exactly that file as missed.
            Assert.True(SensorViewModelLoggingHelperStatic.AreAllFilesPresent(set).AllFilesPresent);
            File.Delete(set.ChartFileName);
            Assert.Equal(new[] { set.ChartFileName }, SensorViewModelLoggingHelperStatic.AreAllFilesPresent(set).MissedFilesNames);
            // A line that is not valid JSON yields no item instead of an exception.
            Assert.Empty(SensorViewModelLoggingHelperStatic.ToMeasurementItems<XCRXSensorMeasurementItem>(["{ broken"]));
        }

        [Fact]
        public void SessionLog_IsOffUnlessTheModeAllowsIt()
        {
            // "0" turns logging off and "2" turns it on; "7" lies outside the known modes and
            // counts as off, while "1" maps to Development.
            Assert.False(SensorViewModelLoggingHelperStatic.IsLoggingEnabled(new LogSettings(folder, "0")));
            Assert.True(SensorViewModelLoggingHelperStatic.IsLoggingEnabled(new LogSettings(folder, "2")));
            Assert.False(SensorViewModelLoggingHelperStatic.IsLoggingEnabled(new LogSettings(folder, "7")));
            Assert.Equal(SensorViewModelLoggingHelperStatic.ViewModelLoggingMode.Development, SensorViewModelLoggingHelperStatic.ToLoggingMode(new LogSettings(folder, "1")));

            // the log folder is made even while the log is off, and a drive root is a folder too
            new SensorViewModelLoggingHelper<object>(new LogSettings(Path.Combine(folder, "vm"), "0"), "QCRB001D").Dispose();
            new SensorViewModelLoggingHelper<object>(new LogSettings(Path.GetPathRoot(folder), "0"), "QCRB001D").Dispose();
            Assert.True(Directory.Exists(Path.Combine(folder, "vm")));
        }

        [Fact]
        public void Settings_StartWithDefaults_SaveAndReset()
        {
            // The settings file lives in a folder named after the program assembly under the temp
            // path. Its bytes are saved first so that the finally block can put them back, or
            // delete the file if there was none.
            string file = Path.Combine(Path.GetTempPath(), typeof(SettingsService).Assembly.GetName().Name, "ControlSoftwareSettings.json");
            byte[] found = File.Exists(file) ? File.ReadAllBytes(file) : null;
            var settings = new SettingsService();
            try
            {
                // Reset writes the defaults, so the logging mode reads 1 whatever the file held
                // before.
                settings.ResetSettings();
                Assert.Equal(1, settings.GetIntValue(SettingsKey.ViewModelLoggingMode));
                Assert.Equal("NORMALLY_OFF:FIO4;NORMALLY_ON:", settings.GetStringValue(SettingsKey.QCRACatFountainLabJack));

                // A non-numeric value is stored as given: a new SettingsService reads "x" from the
                // file, marks the item Changed, and GetIntValue falls back to 0 for it.
                settings.SaveSettings(SettingsKey.ViewModelLoggingMode, "x");
                var reloaded = new SettingsService();
                Assert.Equal("x", reloaded.GetStringValue(SettingsKey.ViewModelLoggingMode));
                Assert.Equal(SettingsItemState.Changed, reloaded.SettingsItems[SettingsKey.ViewModelLoggingMode].SettingsItemState);
                Assert.Equal(0, reloaded.GetIntValue(SettingsKey.ViewModelLoggingMode));

                // Resetting a single key writes its default back, which yet another fresh instance
                // reads as "1".
                reloaded.ResetSettings(SettingsKey.ViewModelLoggingMode);
                Assert.Equal("1", new SettingsService().GetStringValue(SettingsKey.ViewModelLoggingMode));
            }
            finally
            {
                if (found == null)
                {
                    File.Delete(file);
                }
                else
                {
                    File.WriteAllBytes(file, found);
                }
            }
        }

        [Fact]
        public void CalibrationTempStore_KeepsOneModelPerSensorAndType()
        {
            var constants = LCPBConstants.GetCalibrationConstants(SensorType.CapFill96, CalibrationType.Customer);
            var model = LCPB_CalibrationModel.CreateDefault(constants);
            model.Repetitions = 7;

            // The store is keyed by sensor number and calibration type. GetOrAdd returns the model
            // stored under 41/Customer, with Repetitions 7, and ignores the new default it is
            // given, while 41/Factory holds nothing.
            LCPBCalibrationValueTempStore.AddOrUpdate(41, CalibrationType.Customer, model);
            var stored = LCPBCalibrationValueTempStore.GetOrAdd(41, CalibrationType.Customer, LCPB_CalibrationModel.CreateDefault(constants));

            Assert.Equal(7, stored.Repetitions);
            Assert.Null(LCPBCalibrationValueTempStore.GetByKey(41, CalibrationType.Factory));
            // QCRA has no factory calibration constants, so the lookup throws
            // KeyNotFoundException.
            Assert.Throws<KeyNotFoundException>(() => LCPBConstants.GetCalibrationConstants(SensorType.QCRA, CalibrationType.Factory));
        }
    }
}
