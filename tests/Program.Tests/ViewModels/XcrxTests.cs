/*
 * Tests the XCRX logic that works without WPF: converting the switch view model to and from switch
 * parameter commands, the constants for each sensor type, the measurement item factory and its
 * JSON round trip, and the JSON export and import helper. The switch tests compare a model built
 * by ConfiguredSwitch with one rebuilt from its own commands. The file test writes into a fresh
 * temp folder that is deleted in finally.
 */
using ControlSoftware.Models.Helper;
using ControlSoftware.Models.LCPB;
using ControlSoftware.Models.XCRX;
using ControlSoftware.ViewModels.XCRX;
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;
using Newtonsoft.Json;

namespace Program.Tests.ViewModels
{
    // The XCRX screens' logic that runs without WPF (the view models with Visibility, Brush or Style cannot).
    public class XcrxTests
    {
        /// <summary>
        /// Returns a new instance on each call, so a test can compare a rebuilt switch with an
        /// untouched copy. A negative point and a six-digit time exercise the sign and padding of
        /// the protocol strings.
        /// </summary>
        private static XCRXSwitchViewModel ConfiguredSwitch() => new()
        {
            SelectedSwitchModeOption = SwitchMode.Window,
            SelectedSwitchLogicOption = SwitchLogic.NC,
            SelectedSwitchHardwareTypeOption = SwitchHardwareType.PNP,
            SwitchPoint_X = 500000,
            SwitchPoint_Y = -1200,
            ResetPoint_X = 400000,
            ResetPoint_Y = 0,
            Hysteresis = 25,
            SwitchTime_minP = 100,
            SwitchTime_dS = 5,
            SwitchTime_dR = 999999
        };

        [Fact]
        public void Switch_WrittenCommands_ReadBackIntoAnotherSwitch()
        {
            List<ISwitchParameterValue> commands = ConfiguredSwitch().GenerateSwitchCommands();

            // The commands come out with mode id 2 ahead of id 1, followed by ids 3 to 11 in
            // order.
            Assert.Equal(new byte[] { 2, 1, 3, 4, 5, 6, 7, 8, 9, 10, 11 }, commands.Select(c => (byte)c.ParameterId));
            // Points carry a sign and seven digits (+0500000, -0001200), while hysteresis and
            // times carry six digits and no sign. The last four strings are hysteresis 25, dS 5,
            // dR 999999 and minP 100, in that order.
            Assert.Equal(new[] { "\u0002", "\u0004", "\u0001", "+0500000", "-0001200", "+0400000", "+0000000", "000025", "000005", "999999", "000100" },
                commands.Select(c => c.ToProtocolString()));

            var readBack = new XCRXSwitchViewModel();
            bool? enabled = null;
            readBack.SwitchEnabledChanged += (s, e) => enabled = e;
            // Applying the commands sets every property and raises SwitchEnabledChanged with true,
            // because the mode is not Disabled.
            readBack.ApplySwitchCommands(commands);

            // Assert.Equivalent compares the public members, so every configured value must
            // survive the round trip.
            Assert.Equivalent(ConfiguredSwitch(), readBack);
            Assert.True(readBack.IsEnabled);
            Assert.True(enabled);
        }

        [Fact]
        public void Switch_DisabledModeAndZeros_AreWrittenAndRead()
        {
            List<ISwitchParameterValue> commands = new XCRXSwitchViewModel().GenerateSwitchCommands();

            Assert.Equal(11, commands.Count);
            Assert.Equal(SwitchMode.Disabled, Assert.IsType<SwitchModeParameter>(commands[0]).Mode);
            Assert.All(commands.OfType<NumericSwitchParameter>(), c => Assert.Equal(0, c.Value));

            XCRXSwitchViewModel sensorSwitch = ConfiguredSwitch();
            bool? enabled = null;
            sensorSwitch.SwitchEnabledChanged += (s, e) => enabled = e;
            // Applying the defaults to a configured switch disables it, raises the event with
            // false, zeroes the points and sets the logic back to NO.
            sensorSwitch.ApplySwitchCommands(commands);

            Assert.False(sensorSwitch.IsEnabled);
            Assert.False(enabled);
            Assert.Equal(0m, sensorSwitch.SwitchPoint_X);
            Assert.Equal(SwitchLogic.NO, sensorSwitch.SelectedSwitchLogicOption);
        }

        [Fact]
        public void Switch_ApplyIgnoresNoCommandsAndUnknownIds()
        {
            XCRXSwitchViewModel sensorSwitch = ConfiguredSwitch();

            sensorSwitch.ApplySwitchCommands(null);
            sensorSwitch.ApplySwitchCommands([]);
            // Null and empty lists change nothing. An unknown id such as 0x20 is skipped, while
            // the known hysteresis command in the same list still applies.
            sensorSwitch.ApplySwitchCommands([new NumericSwitchParameter((SwitchParameterId)0x20, 7), SwitchParameterFactory.CreateHysteresis(30)]);

            Assert.Equal(30m, sensorSwitch.Hysteresis);
            Assert.Equal(500000m, sensorSwitch.SwitchPoint_X);
            Assert.Equal(SwitchMode.Window, sensorSwitch.SelectedSwitchModeOption);
        }

        [Theory]
        [InlineData(SensorType.LCRX, "LCRB001D", 0d)]
        [InlineData(SensorType.QCRX, "QCRB001D", 0d)]
        [InlineData(SensorType.QCRA, "QCRC", -100000d)]
        public void Constants_EveryXcrxSensorType_HasNameAndRanges(SensorType sensorType, string name, double min)
        {
            // Every XCRX type has a name and ranges; only QCRA allows negative minimums, -100000,
            // and the remaining limits are the same for all three types.
            MinMaxValues values = XCRXConstants.GetMinMaxValues(sensorType);

            Assert.Equal(name, XCRXConstants.GetSensorName(sensorType));
            Assert.Equal(min, values.RC_MediaInfoCapacitive_Min);
            Assert.Equal(min, values.RCLiveChartScaleResistance_Min);
            // The same minimum is also held as an int in the QCRACatFountain field.
            Assert.Equal((int)min, values.QCRACatFountainCapacitive_Min);
            Assert.Equal(200000d, values.RC_MediaInfoResistance_Max);
            Assert.Equal((10d, 1000d), (values.RCLiveChartMediumToleranceMin, values.RCLiveChartMediumToleranceMax));
        }

        [Fact]
        public void Constants_OtherSensorTypes_AreRefused()
        {
            // Types outside the XCRX family, null and NA are refused with NotSupportedException
            // instead of getting defaults.
            Assert.Throws<NotSupportedException>(() => XCRXConstants.GetMinMaxValues(SensorType.CapFill96));
            Assert.Throws<NotSupportedException>(() => XCRXConstants.GetMinMaxValues(null));
            Assert.Throws<NotSupportedException>(() => XCRXConstants.GetSensorName(SensorType.NA));
        }

        [Fact]
        public void MeasurementItem_CopiesThePollAndKeepsItThroughTheLogFile()
        {
            var poll = new XCRXMeasurementItem(new DateTime(2024, 5, 6, 7, 8, 9), 21.5f, new XCRX_OutputValue(12345, -678, 21.5f));

            // Create takes the count, time stamp, TS, poll, a TsDiff of 200 and four averages;
            // capacitive, resistance and temperature are taken from the poll.
            XCRXSensorMeasurementItem item = XCRXSensorMeasurementItem.Create(3, poll.TimeStamp, TimeSpan.FromMilliseconds(600), poll, 200, 1.5, 2.5, 3.5, 4.5);
            XCRXSensorMeasurementItem restored = JsonConvert.DeserializeObject<XCRXSensorMeasurementItem>(JsonConvert.SerializeObject(item));

            Assert.Equal((12345d, -678d, 21.5f, 200), (item.Capacitive, item.Resistance, item.SensorTemp, item.TsDiff));
            Assert.Equivalent(new { Count = 3, TS = TimeSpan.FromMilliseconds(600), AvgCapacitive = 1.5, AvgWinCapacitive = 2.5, AvgResistive = 3.5, AvgWinResistive = 4.5, Capacitive = 12345d }, restored);
            // TsDiff does not survive the JSON round trip and comes back as 0, while the other
            // values checked above do survive it.
            Assert.Equal(0, restored.TsDiff);
            // Averages that are left out default to 0.
            Assert.Equal(0, XCRXSensorMeasurementItem.Create(1, poll.TimeStamp, TimeSpan.Zero, poll, 5).AvgCapacitive);
            // Passing an LCPB item instead of an XCRX one fails with InvalidCastException.
            Assert.Throws<InvalidCastException>(() => XCRXSensorMeasurementItem.Create(1, DateTime.Now, TimeSpan.Zero,
                new LCPB_MeasurementItem(DateTime.Now, 20, new LCPB_OutputValue(1, 2, 3, 4), 0, 0), 0));
        }

        [Fact]
        public void JsonFiles_SaveAndLoadTheModel_RefuseOtherFiles()
        {
            // A fresh folder named by a GUID keeps runs apart, and it is removed in finally.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            try
            {
                string file = Path.Combine(folder, "qcra.json");
                var model = new QCRAModel { SensorType = SensorType.QCRA, SensorName = "QCRC-A2", Capacitive = 1200, Resistance = -30, CapHysteresis = 50, Temperature = 21.5f };

                // The written file wraps the model with a metadata block whose ModelName is the
                // type name, which is checked below.
                ExportImportJsonFileHelperBase<QCRAModel>.GenerateFile(file, model);

                Assert.Equal(model, ExportImportJsonFileHelperBase<QCRAModel>.ReadFile(file));
                Assert.Equal("QCRAModel", Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(file))["metadata"]["ModelName"].ToString());
                // Reading the file as another model type fails on that ModelName with a plain
                // Exception.
                Assert.Contains("not the same as the expected model",
                    Assert.Throws<Exception>(() => ExportImportJsonFileHelperBase<XCRXSTwoPointCalibrationModel>.ReadFile(file)).Message);
                // A path not ending in .json is refused with ArgumentException, even though the
                // file does not exist.
                Assert.Throws<ArgumentException>(() => ExportImportJsonFileHelperBase<QCRAModel>.ReadFile(Path.Combine(folder, "qcra.txt")));

                string plain = Path.Combine(folder, "point.json");
                // A file without a metadata block still loads as the DTO when its fields are
                // complete.
                File.WriteAllText(plain, "{\"Capacitive\":1.5,\"Resistance\":2,\"IsActive\":true}");
                Assert.Equal(1.5, ExportImportJsonFileHelperBase<XCRXCloudeMediaItemDataPointDto>.ReadFile(plain).Capacitive);
                // Without IsActive the read fails with an Exception whose message starts with
                // "Error while reading file".
                File.WriteAllText(plain, "{\"Capacitive\":1.5,\"Resistance\":2}");
                Assert.StartsWith("Error while reading file",
                    Assert.Throws<Exception>(() => ExportImportJsonFileHelperBase<XCRXCloudeMediaItemDataPointDto>.ReadFile(plain)).Message);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
