using ControlSoftware;
using ControlSoftware.Models.Helper;
using ControlSoftware.Models.LCPB;
using ControlSoftware.Models.Sensor;
using ControlSoftware.Models;
using ControlSoftware.ViewModels;
using ControlSoftware.ViewModels.LCPB;
using GALLANIX.Framework.Communication20.Interface;
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;

namespace Program.Tests.ViewModels
{
    // AppMode.IsDevMode is global: tests that switch it share this collection.
    [Collection("AppMode")]
    public class LcpbTests
    {
        // Read n (from 1) gives capaTEC2 raw 10n / compensated 20n, capaTEC4 raw 30n / compensated 40n.
        private sealed class FakeLcpb : ILCPBBase
        {
            public int Reads;
            public List<LCPB_CalibrationData> Written = new();

            public string Name => "LCPB";
            public SensorTypeModel SensorType => SensorTypeModel.FromGALLANIXSensorType(GALLANIX.Framework.Communication20.Protocol.ES2P.SensorType.CapFill25);
            public FirmwareProtocolVersion FirmwareProtocolVersion => new();
            public GALLANIX.Framework.Communication20.Protocol.ES2P.Models.Version HardwareVersion => new();
            public InterfaceVoltage InterfaceVoltage => InterfaceVoltage.V5_0;
            public TransmissionType TransmissionType => default;
            public int PollingInterval { get; set; } = 200;
            public int SensorNo => 9501;
            public bool IsConnected => true;
            public MeasurementModeModel MeasurementMode => new(GALLANIX.Framework.Communication20.Protocol.ES2P.MeasurementMode.capaTEC2);
            public PwmLimitModel PwmLimit => new();
            public LCPB_MeasurementItem SensorMeasurementItem => null;
            public LCPB_CalibrationData FactoryCalibrationData => new();
            public LCPB_CalibrationData CustomerCalibrationData => new();
            public SerialNoProdWeekModel SerialNoProdWeek => null;
            public LCPBSensorMeasurementItem ActualLoggingSensorMeasurementItem => null;
            public List<LCPBSensorMeasurementItem> AllLoggingSensorMeasurementItems => new();
            public LCPBSensorMeasurementItem ActualLiveChartSensorMeasurementItem => null;
            public List<LCPBSensorMeasurementItem> AllLiveChartSensorMeasurementItems => new();

            public event ConnectionLost ConnectionLostEvent { add { } remove { } }
            public event PollingFinished PollingFinishedEvent { add { } remove { } }

            public Task<TValue> ReadOutputValueAsync<TValue>() where TValue : IOutputValue
            {
                int n = ++Reads;
                return Task.FromResult((TValue)(IOutputValue)new LCPB_OutputValue(10 * n, 20 * n, 30 * n, 40 * n));
            }

            public Task<SensorResult<bool>> SetCalibrationDataAsync(CalibrationType calibrationType, LCPB_CalibrationData calibrationData)
            {
                Written.Add(calibrationData);
                return Task.FromResult(new SensorResult<bool> { Result = true, IsSuccess = true });
            }

            public Task<bool> EnableHealthCheckAsync(bool start) => Task.FromResult(true);
            public void Connect(string serialNumber) => throw new NotSupportedException();
            public Task DisconnectAsync() => throw new NotSupportedException();
            public Task<bool> EnablePollingAsync(bool start) => throw new NotSupportedException();
            public Task ReloadSensorMetaDataAsync() => throw new NotSupportedException();
            public Task<List<string>> LoadSensorDataAsync() => throw new NotSupportedException();
            public void ClearMeasurementItems(SensorMeasurementItemServiceMode mode) => throw new NotSupportedException();
            public Task<bool> SetMeasurementModeAsync(MeasurementModeModel mode) => throw new NotSupportedException();
            public Task<bool> SetPwmLimitAsync(PwmLimitModel PwmLimit) => throw new NotSupportedException();
            public Task<bool> SetOutputTypeAsync(OutputType outputType) => throw new NotSupportedException();
            public Task<SensorResult<LCPB_CalibrationData>> GetCalibrationDataAsync(CalibrationType calibrationType) => throw new NotSupportedException();
            public SensorResult<bool> SaveSerialNumber(SerialNoProdWeekModel serialNoProdWeekModel) => throw new NotSupportedException();
            public void SetAvgWindowSize(int windowSize) => throw new NotSupportedException();
            public void EnableAveraging(bool isEnabled) => throw new NotSupportedException();
        }

        private static LCPBSensorMeasurementItem Item(int count) =>
            LCPBSensorMeasurementItem.Create(count, DateTime.Now, TimeSpan.FromMilliseconds(count), new LCPB_MeasurementItem(DateTime.Now, 21, new LCPB_OutputValue(), 50, 50), 0);

        [Fact]
        public async Task OnePointCalibration_UsesTheValuesOfTheSetupPage()
        {
            var sensor = new FakeLcpb();
            var calibration = new OnePointCalibrationModel(sensor, CalibrationType.Factory);

            // From the second opening in a session the setup page edits a copy out of the store ...
            LCPBCalibrationValueTempStore.GetOrAdd(sensor.SensorNo, CalibrationType.Factory, calibration.CalibrationValuesModel);
            var page = LCPBCalibrationValueTempStore.GetOrAdd(sensor.SensorNo, CalibrationType.Factory, calibration.CalibrationValuesModel);
            Assert.NotSame(calibration.CalibrationValuesModel, page);
            page.Repetitions = 3;
            page.Delay = 0;
            page.TargetValueCT2 = 1000;
            page.TargetValueCT4 = 2000;
            page.Gain2 = 1.5f;

            // ... which the wizard hands to the calibration before it starts.
            calibration.CalibrationValuesModel = page;
            var result = await calibration.StartCalibrationAsync();

            Assert.True(result.IsSuccess);
            Assert.Equal(5 + 3, sensor.Reads);
            var written = Assert.Single(sensor.Written);
            Assert.Equal(1000 - 70, written.capaTEC2.Offset);
            Assert.Equal(2000 - 210, written.capaTEC4.Offset);
            Assert.Equal(1.5f, written.capaTEC2.Gain);
            LCPBCalibrationValueTempStore.DeleteByKey(sensor.SensorNo, CalibrationType.Factory);
        }

        [Fact]
        public void PwmLimit_HasChangesOnlyWhileALimitDiffersFromTheSensor()
        {
            var limit = new LCPBPwmLimitViewModel(new PwmLimitModel { Lower = 10, Upper = 90 }, false);
            Assert.False(limit.IsReadOnly);
            Assert.True(limit.ShowButtons);

            limit.Upper = 95;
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
            recorder.UpdateLoggingData((LCPBSensorMeasurementItem)null);
            recorder.UpdateLoggingData(new List<LCPBSensorMeasurementItem>());
            Assert.Equal(new[] { 3, 4, 5 }, recorder.DataSource.Select(i => i.Count));

            recorder.ClearData.Execute(null);
            Assert.Empty(recorder.DataSource);
            Assert.Equal(1, cleared);
        }

        [Fact]
        public void LcpbLiveChart_ShowsRawAndAverageSeriesOnlyInDevMode()
        {
            bool devMode = AppMode.IsDevMode;
            try
            {
                AppMode.IsDevMode = true;
                var dev = new LCPBLiveChartViewModel();
                Assert.Equal(3, dev.Panes.Count);
                Assert.Equal(9, dev.SensorDataSeries.Count);
                dev.SeriesVisibility(false);
                Assert.Equal(new[] { "capaTEC2AVG", "capaTEC2AvgWin", "capaTEC4AVG", "capaTEC4AvgWin" },
                    dev.SensorDataSeries.Where(s => !s.Visible).Select(s => s.ValueDataMember));

                AppMode.IsDevMode = false;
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
