using ControlSoftware;
using ControlSoftware.Models.LCPB;
using ControlSoftware.ViewModels;
using ControlSoftware.ViewModels.LCPB;
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;
using Program.Tests.Communication;
using Program.Tests.Models;

namespace Program.Tests.ViewModels
{
    // AppMode.IsDevMode is global: tests that switch it share this collection.
    [Collection("AppMode")]
    public class LcpbTests
    {
        /// <summary>
        /// TS is count milliseconds, so items can be told apart by Count.
        /// </summary>
        private static LCPBSensorMeasurementItem Item(int count) =>
            LCPBSensorMeasurementItem.Create(count, DateTime.Now, TimeSpan.FromMilliseconds(count), new LCPB_MeasurementItem(DateTime.Now, 21, new LCPB_OutputValue(), 50, 50), 0);

        [Fact]
        public async Task OnePointCalibration_UsesTheValuesOfTheSetupPage()
        {
            var ftdi = SensorTests.LcpbSensor();
            var sensor = SensorTests.ConnectedLcpb(ftdi);
            var calibration = new OnePointCalibrationModel(sensor, CalibrationType.Factory);

            // From the second opening in a session the setup page edits a copy out of the store ...
            LCPBCalibrationValueTempStore.GetOrAdd(sensor.SensorNo, CalibrationType.Factory, calibration.CalibrationValuesModel);
            // The second GetOrAdd hands out a different instance from the model passed in.
            var page = LCPBCalibrationValueTempStore.GetOrAdd(sensor.SensorNo, CalibrationType.Factory, calibration.CalibrationValuesModel);
            Assert.NotSame(calibration.CalibrationValuesModel, page);
            page.Repetitions = 3;
            page.Delay = 0;
            // Gives offset 1500 - 1000 = 500; the gain 1.5 is written as set.
            page.TargetValueCT2 = 1500;
            page.Gain2 = 1.5f;

            // ... which the wizard hands to the calibration before it starts.
            var result = await LCPBOnePointCalibrationWizardViewModel.CalibrateWithSetupValuesAsync(calibration, page);
            var written = (await sensor.GetCalibrationDataAsync(CalibrationType.Factory)).Result;
            await sensor.DisconnectAsync();
            // The store is static; the entry is removed so that other tests do not find it.
            LCPBCalibrationValueTempStore.DeleteByKey(sensor.SensorNo, CalibrationType.Factory);

            Assert.True(result.IsSuccess);
            Assert.Equal(5 + 3, ftdi.Written.Count(w => FakeFtdi.Command(w) == "RO"));
            Assert.Equal((1500 - 1000, 1.5f), (written.capaTEC2.Offset, written.capaTEC2.Gain));
        }

        [Fact]
        public void PwmLimit_HasChangesOnlyWhileALimitDiffersFromTheSensor()
        {
            // false means editable with buttons; true, below, means read-only without buttons.
            var limit = new LCPBPwmLimitViewModel(new PwmLimitModel { Lower = 10, Upper = 90 }, false);
            Assert.False(limit.IsReadOnly);
            Assert.True(limit.ShowButtons);

            limit.Upper = 95;
            // HasChanges is worked out again when SpinCommand runs. Setting the value back to 90
            // clears it.
            limit.SpinCommand.Execute(null);
            Assert.True(limit.HasChanges);
            limit.Upper = 90;
            limit.SpinCommand.Execute(null);
            Assert.False(limit.HasChanges);
            limit.Lower = 0;
            limit.SpinCommand.Execute(null);
            Assert.True(limit.HasChanges);

            var shown = new LCPBPwmLimitViewModel(new PwmLimitModel(), true);
            Assert.True(shown.IsReadOnly);
            Assert.False(shown.ShowButtons);
        }

        [Fact]
        public void Recorder_ListReplaces_ItemAppends_EmptyIgnored_ClearEmptiesAndTellsTheSensorView()
        {
            var recorder = new LoggingViewModelBase<LCPBSensorMeasurementItem>();
            int cleared = 0;
            recorder.ClearDataSourceEvent += () => cleared++;

            recorder.UpdateLoggingData(new List<LCPBSensorMeasurementItem> { Item(1), Item(2) });
            recorder.UpdateLoggingData(new List<LCPBSensorMeasurementItem> { Item(3), Item(4) });
            recorder.UpdateLoggingData(Item(5));
            // A null item and an empty list leave the data as it is.
            recorder.UpdateLoggingData((LCPBSensorMeasurementItem)null);
            recorder.UpdateLoggingData(new List<LCPBSensorMeasurementItem>());
            // The second list replaced the first, and the single item was appended.
            Assert.Equal(new[] { 3, 4, 5 }, recorder.DataSource.Select(i => i.Count));

            // Clearing raises the event exactly once.
            recorder.ClearData.Execute(null);
            Assert.Empty(recorder.DataSource);
            Assert.Equal(1, cleared);
        }

        [Fact]
        public void LcpbLiveChart_ShowsRawAndAverageSeriesOnlyInDevMode()
        {
            // AppMode.IsDevMode is global, so it is saved here and restored in the finally block.
            bool devMode = AppMode.IsDevMode;
            try
            {
                AppMode.IsDevMode = true;
                var dev = new LCPBLiveChartViewModel();
                Assert.Equal(3, dev.Panes.Count);
                Assert.Equal(9, dev.SensorDataSeries.Count);
                // In dev mode 9 series sit in 3 panes; hiding takes out only the four average
                // series.
                dev.SeriesVisibility(false);
                Assert.Equal(new[] { "capaTEC2AVG", "capaTEC2AvgWin", "capaTEC4AVG", "capaTEC4AvgWin" },
                    dev.SensorDataSeries.Where(s => !s.Visible).Select(s => s.ValueDataMember));

                AppMode.IsDevMode = false;
                // Outside dev mode only the compensated series and the temperature exist.
                Assert.Equal(new[] { "capaTEC2compensated", "capaTEC4compensated", "SensorTemp" },
                    new LCPBLiveChartViewModel().SensorDataSeries.Select(s => s.ValueDataMember));
            }
            finally
            {
                AppMode.IsDevMode = devMode;
            }
        }
    }
}
