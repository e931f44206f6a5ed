/*
 * Runs the LCPB and XCRX sensor classes against FakeFtdi, which answers each protocol command
 * through a function keyed on the command's first two characters. The tests cover polling, the
 * ConnectionLostEvent after an I/O error, stopping the poll while a slow read is in flight, errors
 * when no connection exists, manual connect and disconnect through
 * SensorInterface.ConnectionFactory, and one-point calibration. Events complete
 * TaskCompletionSource objects so that the tests can await them with a timeout.
 */
using ControlSoftware.Models.Helper;
using ControlSoftware.Models.LCPB;
using ControlSoftware.Models.XCRX;
using FTD2XX_NET;
using GALLANIX.Framework.Communication20.Interface;
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using Program.Tests.Communication;

namespace Program.Tests.Models
{
    /// <summary>
    /// LCPBBase and XCRX_Base as the auto-detect hands them a connected protocol, over a fake sensor.
    /// </summary>
    [Collection("Sensor interface")]
    public class SensorTests
    {
        /// <summary>
        /// An LCPB sensor (PWM limits 1000..9000, capaTEC2) that keeps the calibration written to it.
        /// </summary>
        internal static FakeFtdi LcpbSensor(string writeReply = "0")
        {
            // The device function captures both calibration replies, so what the sensor writes is
            // what it reads back later.
            string factory = "+01.0000+0000000+01.0000+0000000+00.0000+00.0000", customer = "+01.0000+0000000+01.0000+0000000";
            var ftdi = new FakeFtdi();
            // The PW and SK cases store the rest of the command as the new factory or customer
            // reply. A substring is never null, so the comparison only lets the assignment sit
            // inside the switch and always answers writeReply; commands not listed get no reply.
            ftdi.Device = FakeFtdi.Sensor(c => c[..2] switch
            {
                "IT" => "1",
                "IV" => "0102030004010203",
                "IH" => "01",
                "IM" => "2",
                "IB" => "+0001000+0009000",
                "IS" => "1234562407",
                "IC" => "+0021.50",
                "RO" => "00001000000050000000300000004000",
                "PR" => factory,
                "IK" => customer,
                "PW" => (factory = c[2..]) == null ? null : writeReply,
                "SK" => (customer = c[2..]) == null ? null : writeReply,
                _ => null
            });
            return ftdi;
        }

        /// <summary>
        /// Builds a CapFill96 sensor with number 1 that is already connected over the fake's LCPB
        /// protocol.
        /// </summary>
        internal static LCPBBase ConnectedLcpb(FakeFtdi ftdi) =>
            LCPBBase.CreateIsConnected(SensorTypeModel.FromGALLANIXSensorType(SensorType.CapFill96), InterfaceVoltage.V5_0, TransmissionType.TwoWire, 1, ftdi.Lcpb(), null);

        [Fact]
        public async Task Lcpb_PollsMeasurementItems_AndReportsALostConnection()
        {
            var ftdi = LcpbSensor();
            var sensor = ConnectedLcpb(ftdi);
            var polled = new TaskCompletionSource();
            var lost = new TaskCompletionSource();
            // TrySetResult tolerates the event firing more than once, where SetResult would throw.
            sensor.PollingFinishedEvent += () => polled.TrySetResult();
            sensor.ConnectionLostEvent += () => lost.TrySetResult();

            Assert.Equal(("LCPB096D", MeasurementMode.capaTEC2, 1000L, 9000L), (sensor.Name, sensor.MeasurementMode.MeasurementMode, sensor.PwmLimit.Lower, sensor.PwmLimit.Upper));
            await sensor.EnablePollingAsync(true);
            // WaitAsync throws TimeoutException if no poll finishes within 5 seconds, so a broken
            // poll fails the test instead of hanging it.
            await polled.Task.WaitAsync(TimeSpan.FromSeconds(5));
            await sensor.EnablePollingAsync(false);

            // The assertions expect raw 1000 and compensated 5000 from the fake RO reply; 5000
            // lies halfway between the PWM limits 1000 and 9000, which matches the 50 % values.
            Assert.Equal((50.0, 50.0), (sensor.SensorMeasurementItem.DutyCycle, sensor.SensorMeasurementItem.PercentageMeasurement));
            Assert.Equal((1000.0, 5000.0, 21.5), (sensor.ActualLoggingSensorMeasurementItem.capaTEC2raw, sensor.ActualLoggingSensorMeasurementItem.capaTEC2compensated, sensor.ActualLoggingSensorMeasurementItem.SensorTemp));
            // a rejected output type leaves the sensor connected: its health check goes on
            Assert.False(await sensor.SetOutputTypeAsync(OutputType.SWITCH));

            // The fake now reports an I/O error status, and the test expects the running health
            // check to raise ConnectionLostEvent and mark the sensor disconnected.
            ftdi.Status = FTDI.FT_STATUS.FT_IO_ERROR;
            await lost.Task.WaitAsync(TimeSpan.FromSeconds(5));
            Assert.False(sensor.IsConnected);
        }

        [Fact]
        public async Task Xcrx_PollsMeasurementItems_AndReportsALostConnection()
        {
            // Only the identity commands and RO are answered, and the IM reply "C" is expected to
            // select MUTUAL_CALIBRATED.
            var ftdi = new FakeFtdi
            {
                Device = FakeFtdi.Sensor(c => c[..2] switch
                {
                    "IT" => "7",
                    "IV" => "0102030004010203",
                    "IH" => "01",
                    "IM" => "C",
                    "RO" => "000123450000012300021.50",
                    _ => null
                })
            };
            var sensor = XCRX_Base.CreateIsConnected(SensorTypeModel.FromGALLANIXSensorType(SensorType.QCRA), InterfaceVoltage.V5_0, TransmissionType.TwoWire, 2, ftdi.Xcrx(), null);
            var polled = new TaskCompletionSource();
            var lost = new TaskCompletionSource();
            sensor.PollingFinishedEvent += () => polled.TrySetResult();
            sensor.ConnectionLostEvent += () => lost.TrySetResult();

            Assert.Equal((XCRXConstants.QCRC_A1, true, MeasurementMode.MUTUAL_CALIBRATED), (sensor.Name, sensor.HasMeasurementMode, sensor.MeasurementMode.MeasurementMode));
            await sensor.EnablePollingAsync(true);
            await polled.Task.WaitAsync(TimeSpan.FromSeconds(5));
            await sensor.EnablePollingAsync(false);

            // The fake RO reply is expected to read as capacitive 12345, resistance 123 and
            // temperature 21.5.
            Assert.Equal((12345.0, 123.0, 21.5f), (sensor.ActualLoggingSensorMeasurementItem.Capacitive, sensor.ActualLoggingSensorMeasurementItem.Resistance, sensor.ActualLoggingSensorMeasurementItem.SensorTemp));
            // This sensor family refuses the PWM output type.
            Assert.False(await sensor.SetOutputTypeAsync(OutputType.PWM));

            ftdi.Status = FTDI.FT_STATUS.FT_IO_ERROR;
            await lost.Task.WaitAsync(TimeSpan.FromSeconds(5));
            Assert.False(sensor.IsConnected);
        }

        [Fact]
        public async Task Lcpb_PollsNoMoreOnceStopped_WhenAReadTakesLongerThanTheInterval()
        {
            var ftdi = LcpbSensor();
            var device = ftdi.Device;
            // Wraps the device so that each RO read blocks for 300 ms, longer than one polling
            // interval, while every other command answers at once.
            ftdi.Device = frame =>
            {
                if (FakeFtdi.Command(frame) == "RO")
                {
                    Thread.Sleep(300);
                }
                return device(frame);
            };
            var sensor = ConnectedLcpb(ftdi);

            await sensor.EnablePollingAsync(true);
            await Task.Delay(1000);
            await sensor.EnablePollingAsync(false);
            // The count is taken right after polling stops. The 700 ms wait spans two more slow
            // reads, so any poll that still completed after the stop would raise the count.
            int polled = sensor.AllLoggingSensorMeasurementItems.Count;
            await Task.Delay(700);
            await sensor.DisconnectAsync();

            Assert.Equal(polled, sensor.AllLoggingSensorMeasurementItems.Count);
        }

        [Fact]
        public async Task LoadSensorData_GivesTheErrorMessage_WhenAReadFails()
        {
            var lcpb = LCPBBase.Create(InterfaceVoltage.V5_0, TransmissionType.TwoWire, 1);
            var xcrx = XCRX_Base.Create(SensorTypeModel.FromGALLANIXSensorType(SensorType.QCRA), InterfaceVoltage.V5_0, TransmissionType.TwoWire, 2);

            // not connected: the first read meets no protocol
            Assert.Single(await lcpb.LoadSensorDataAsync());
            Assert.Single(await xcrx.LoadSensorDataAsync());
        }

        [Fact]
        public async Task ManualConnect_ThenDisconnect_PowersTheInterfaceDown()
        {
            var ftdi = LcpbSensor();
            ftdi.Echo = true;
            // ConnectionFactory is static, so the test swaps in the fake for Connect and restores
            // the real factory in finally; tests in the same collection do not run meanwhile.
            SensorInterface.ConnectionFactory = _ => ftdi;
            try
            {
                var sensor = (LCPBBase)new LCPBOneWire().CreateSensor(4);
                sensor.Connect(ftdi.SerialNumber);
                Assert.Equal(("LCPB096D", 0xFB), (sensor.Name, ftdi.CbusMasks.Last()));

                // The last CBUS mask the fake received is expected to change from 0xFB after
                // connecting to 0xF9 after disconnecting, and the port is expected to close.
                await sensor.DisconnectAsync();

                Assert.Equal(0xF9, ftdi.CbusMasks.Last());
                Assert.False(ftdi.IsOpen);
            }
            finally
            {
                SensorInterface.ConnectionFactory = serialNo => new FtdiCommunication(serialNo);
            }
        }

        [Theory]
        [InlineData(CalibrationType.Factory, 1000)]
        [InlineData(CalibrationType.Customer, 5000)]
        public async Task OnePointCalibration_WritesTheOffsetToTheTarget(CalibrationType type, long averageRead)
        {
            var ftdi = LcpbSensor();
            var sensor = ConnectedLcpb(ftdi);
            var calibration = new OnePointCalibrationModel(sensor, type);
            // Three repetitions with no delay keep the calibration short.
            calibration.CalibrationValuesModel.Repetitions = 3;
            calibration.CalibrationValuesModel.Delay = 0;

            var result = await calibration.StartCalibrationAsync();
            await sensor.DisconnectAsync();

            Assert.True(result.IsSuccess && result.Result);
            // The offset is the target minus the averaged reading: Factory averages the raw value
            // 1000 and Customer averages the compensated value 5000 from the fake RO reply.
            Assert.Equal(calibration.CalibrationValuesModel.TargetValueCT2 - averageRead, calibration.CalibratedCalibrationModel.capaTEC2.Offset);
            // The read-back goes through the fake, which now returns what PW or SK stored.
            Assert.Equal(calibration.CalibratedCalibrationModel.capaTEC2.Offset, (await sensor.GetCalibrationDataAsync(type)).Result.capaTEC2.Offset);
            // Eight RO reads in all: the three repetitions plus five further reads.
            Assert.Equal(5 + 3, ftdi.Written.Count(w => FakeFtdi.Command(w) == "RO"));
        }

        [Fact]
        public async Task OnePointCalibration_FailsWhenTheDefaultsCannotBeWritten()
        {
            // The fake answers PW and SK with "1", which the calibration treats as a failed write
            // of its defaults.
            var sensor = ConnectedLcpb(LcpbSensor(writeReply: "1"));

            var result = await new OnePointCalibrationModel(sensor, CalibrationType.Customer).StartCalibrationAsync();
            await sensor.DisconnectAsync();

            Assert.False(result.IsSuccess);
            Assert.Equal("Error setting default calibration data!", result.ErrorMessage);
        }
    }
}
