/*
 * Drives the ES2P protocol classes for LCPB and XCRX sensors against FakeFtdi, whose Device
 * function answers each written frame. The tests check the request bytes, how replies become typed
 * results, and that broken or missing replies end as failed results rather than thrown exceptions.
 * A frame is AA 55, two address bytes, a length, the two-letter command with its payload, then a
 * CRC-16 over everything after AA 55.
 */
using System.Globalization;
using System.Text;
using GALLANIX.Framework.Communication20.Crc;
using GALLANIX.Framework.Communication20.Interface;
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;
using Newtonsoft.Json;

namespace Program.Tests.Communication
{
    public class Es2pTests
    {
        [Fact]
        public void Request_IsFramedWithModbusCrc_AndReplyIsParsed()
        {
            // The sensor answers IT with payload 6, which the protocol maps to QCRX.
            var ftdi = new FakeFtdi { Device = FakeFtdi.Sensor(c => c == "IT" ? "6" : null) };

            var result = ftdi.Xcrx().GetSensorType_IT();

            Assert.True(result.IsSuccess);
            Assert.Equal(SensorType.QCRX, result.Result);
            // 123456789 is the standard CRC-16/MODBUS check input. Its result, 0x4B37, is sent low
            // byte first.
            Assert.Equal(new byte[] { 0x37, 0x4B }, Crc16.ComputeChecksum(Encoding.ASCII.GetBytes("123456789")));
            var crc = Crc16.ComputeChecksum(new byte[] { 0x4D, 0x53, 2, (byte)'I', (byte)'T' });
            // The CRC skips the AA 55 sync bytes, and the length 2 counts only the letters IT.
            Assert.Equal(new byte[] { 0xAA, 0x55, 0x4D, 0x53, 2, (byte)'I', (byte)'T', crc[0], crc[1] }, ftdi.Written.Single());
        }

        [Theory]
        [InlineData("crc", "Message is corrupted")]
        [InlineData("length", "Payload length is invalid")]
        [InlineData("silence", "Response timeout")]
        [InlineData("unknown type", "Sensor type is not defined")]
        public void BrokenReply_GivesFailedResult(string fault, string message)
        {
            var ftdi = new FakeFtdi
            {
                Device = frame =>
                {
                    var reply = FakeFtdi.Reply("IT", fault == "unknown type" ? "9" : "6");
                    switch (fault)
                    {
                        case "crc":
                            // Flips the last CRC byte.
                            reply[^1] ^= 0xFF;
                            return reply;
                        case "length":
                            // Keeps the frame without its CRC and claims a length of 5 where IT6
                            // has 3, then appends a matching CRC, so only the length is wrong.
                            var body = reply[..^2];
                            body[4] = 5;
                            return [.. body, .. Crc16.ComputeChecksum(body[2..])];
                        case "silence":
                            // No reply at all, so the request runs into its timeout.
                            return null;
                        default:
                            return reply;
                    }
                }
            };

            var result = ftdi.Xcrx().GetSensorType_IT();

            Assert.False(result.IsSuccess);
            Assert.StartsWith(message, result.ErrorMessage);
            // Each fault is reported through the result, never thrown, and names ES2PException.
            Assert.Equal(nameof(ES2PException), result.GetExceptionType());
        }

        [Fact]
        public void OneWire_DropsTheEchoOfTheRequest()
        {
            // With Echo on, the request's own bytes are read back ahead of the reply, and the
            // one-wire protocol has to skip them.
            var ftdi = new FakeFtdi { Echo = true, Device = FakeFtdi.Sensor(c => "1") };

            var result = ftdi.Lcpb(TransmissionType.OneWire).GetSensorType_IT();

            Assert.True(result.IsSuccess);
            Assert.Equal(SensorType.CapFill96, result.Result);
        }

        [Fact]
        public void DisablingTheChecksum_SendsLaterFramesWithoutCrc()
        {
            // Answers the SC commands with 0 and IT with 1.
            var sensor = FakeFtdi.Sensor(c => c.StartsWith("SC") ? "0" : c == "IT" ? "1" : null);
            // the sensor answers a frame without CRC without CRC
            var ftdi = new FakeFtdi { Device = frame => frame.Length == 5 + frame[4] ? sensor(frame)?.SkipLast(2).ToArray() : sensor(frame) };
            IES2PProtocolDifBase es2p = ftdi.Lcpb();

            // The checksum setting is held by the connection handler, so all later requests leave
            // out the CRC.
            Assert.True(es2p.DisableChecksum_SC().Result);
            Assert.False(es2p.ConnectionHandler.CheckSumActive);
            Assert.Equal(SensorType.CapFill96, es2p.GetSensorType_IT().Result);
            Assert.True(es2p.EnableChecksum_SC().Result);
            Assert.True(es2p.ConnectionHandler.CheckSumActive);

            // Disabling the checksum is SC with payload byte 2.
            Assert.Equal("SC\u0002", FakeFtdi.Command(ftdi.Written[0]));
            // Without a CRC, a frame is the 5 header bytes plus the count in its length byte,
            // which is also the device's check above: for IT that is 5 + 2 = 7.
            Assert.Equal(7, ftdi.Written[1].Length);
        }

        [Fact]
        public void Identify_ReadsFirmwareProtocolAndSerialNumber()
        {
            // The 16 digits of IV give the firmware version 01.02.03.0004 from the first ten and
            // the protocol version 01.02.03 from the last six. IS gives serial 123456, year 24 and
            // week 07.
            var ftdi = new FakeFtdi { Device = FakeFtdi.Sensor(c => c == "IV" ? "0102030004010203" : c == "IS" ? "1234562407" : null) };
            var es2p = ftdi.Xcrx();

            var version = es2p.GetFirmwareVersion_IV().Result;
            var serial = es2p.GetSNandProdWeek_IS().Result;

            Assert.Equal("01.02.03.0004", version.FirmwareVersion.GetVersion());
            Assert.Equal("01.02.03", version.ProtocolVersion.GetVersion(VersionVersion.MajorMinorRevision));
            Assert.Equal("01.02", version.FirmwareVersion.GetVersion(VersionVersion.MajorMinor));
            Assert.Equal(("123456", "24", "07"), (serial.SerialNo, serial.ProdYear, serial.ProdWeek));
        }

        [Fact]
        public void Lcpb_FactoryCalibrationReadBack_IsWrittenUnchanged_AndCustomerDataUsesDecimalPoints()
        {
            // Six signed, fixed-width fields: 1.5, 1234, 0.75, -42, 0.01 and 0.02. The record
            // constructor takes them in a different order.
            const string calibration = "+01.5000+0001234+00.7500-0000042+00.0100+00.0200";
            var ftdi = new FakeFtdi { Device = FakeFtdi.Sensor(c => c == "PR" ? calibration : "0") };
            var es2p = ftdi.Lcpb();
            var culture = CultureInfo.CurrentCulture;
            // German culture uses a decimal comma, so the dots expected in the written text show
            // that formatting does not follow the current culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var data = es2p.ReadFactoryCalibration_PR<LCPB_CalibrationData>().Result;
                Assert.True(es2p.WriteFactoryCalibration_PW(data).Result);
                Assert.True(es2p.SetCustomerCalibrationDataset_SK(data).Result);

                Assert.Equal(new LCPB_CalibrationData(1.5f, 1234, 0.01f, 0.75f, -42, 0.02f), data);
                // Written[0] is the PR read. PW writes the read-back data unchanged.
                Assert.Equal("PW" + calibration, FakeFtdi.Command(ftdi.Written[1]));
                // SK carries only the first four fields.
                Assert.Equal("SK+01.5000+0001234+00.7500-0000042", FakeFtdi.Command(ftdi.Written[2]));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void LcpbCalibrationData_SurvivesAJsonRoundTrip()
        {
            var data = new LCPB_CalibrationData(1.5f, 1234, 0.01f, 0.75f, -42, 0.02f);

            var back = JsonConvert.DeserializeObject<LCPB_CalibrationData>(JsonConvert.SerializeObject(data));

            Assert.Equal(data, back);
        }

        [Fact]
        public void Xcrx_WritesAndReadsSwitchParameters()
        {
            // Every SW request is answered with switch byte 1, parameter byte 4 and the value
            // +1000.
            var ftdi = new FakeFtdi { Device = FakeFtdi.Sensor(c => c.StartsWith("SW") ? "\u0001\u0004+0001000" : null) };
            var es2p = ftdi.Xcrx();

            Assert.True(es2p.WriteSwitchParameter_SV(SwitchId.SW2, new NumericSwitchParameter(SwitchParameterId.SetPointXValue, -42)).IsSuccess);
            var read = es2p.ReadSwitchParameter_SW<NumericSwitchParameter>(SwitchId.SW1, SwitchParameterId.SetPointXValue);
            var wrongType = es2p.ReadSwitchParameter_SW<SwitchLogicParameter>(SwitchId.SW1, SwitchParameterId.SetPointXValue);

            // The SV payload is the switch byte, the parameter byte, then an integer as a sign
            // plus seven digits, so -42 becomes -0000042.
            Assert.Equal("SV\u0002\u0004-0000042", FakeFtdi.Command(ftdi.Written[0]));
            Assert.Equal("SW\u0001\u0004", FakeFtdi.Command(ftdi.Written[1]));
            Assert.Equal(1000, read.Result.Value);
            // Asking for the numeric value as a logic parameter fails instead of converting it.
            Assert.False(wrongType.IsSuccess);
        }

        [Fact]
        public void OutputTypeMeasurementModeAndSensorType_AreWritten_AndTypesTheSensorLacksAreRefused()
        {
            var ftdi = new FakeFtdi { Device = FakeFtdi.Sensor(c => "0") };
            var lcpb = ftdi.Lcpb();

            Assert.True(lcpb.SetOutputType_SO(OutputType.Serial).Result);
            Assert.True(lcpb.SetMeasurementMode_SM(MeasurementMode.capaTEC4).Result);
            Assert.False(lcpb.SetOutputType_SO(OutputType.SWITCH).IsSuccess);
            Assert.False(ftdi.Xcrx().SetOutputType_SO(OutputType.PWM).IsSuccess);
            Assert.True(ftdi.Xcrx().SetSensorType_PY(SensorType.QCRX).Result);

            // The refused output types send nothing, so only three frames go out: Serial as SO2,
            // capaTEC4 as SM4 and QCRX as PY6.
            Assert.Equal(new[] { "SO2", "SM4", "PY6" }, ftdi.Written.Select(FakeFtdi.Command));
        }

        [Fact]
        public void SwitchPayload_WritesADecimalPointUnderAGermanCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // A float set point is written with two decimals and no sign or padding, unlike
                // the integer form: 12.5 becomes 12.50.
                Assert.Equal("SV\u0001\u000412.50", SwitchParameterCommand.CreateSetPointXValue(SwitchId.SW1, 12.5f).ToCommandString());
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
