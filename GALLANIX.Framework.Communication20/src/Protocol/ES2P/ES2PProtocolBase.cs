/*
 * Sends ES2P two-letter commands through a shared connection handler and turns the replies into
 * results or raw bytes. Each call passes a command string and an expected reply length to
 * CommandSender, which frames the request, waits for the reply and returns only its data bytes.
 * The offsets used here index into those data bytes. Public methods parse the data and wrap it in
 * an ES2PResult; on an exception they clear the transport buffers and return a failed result, so
 * later commands do not read leftover bytes. The _Raw members return unparsed bytes for derived
 * classes to decode, and the checksum commands change the handler's CheckSumActive flag, which
 * alters the framing of every later call.
 */
using GALLANIX.Framework.Communication20.Crc;
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;
using System;
using System.Globalization;
using System.Text;
using Version = GALLANIX.Framework.Communication20.Protocol.ES2P.Models.Version;

namespace GALLANIX.Framework.Communication20.Protocol.ES2P
{
    /// <summary>
    /// Holds the connection handler and the switch parameter metadata that all commands below use;
    /// derived protocol classes build on its protected and protected internal helpers.
    /// </summary>
    public class ES2PProtocolBase : IES2PProtocolBase
    {
        /// <summary>
        /// Every command shares this handler, so its CheckSumActive flag and its buffers are state
        /// that each call here reads or changes.
        /// </summary>
        public IES2PProtocolConnectionHandler ConnectionHandler { get; private set; }

        /// <summary>
        /// Supplies reply lengths for switch parameters through GetSwitchParameterResponseLength.
        /// </summary>
        protected ISwitchParameterMetadata SwitchParameterMetadata { get; private set; }

        public ES2PProtocolBase(IES2PProtocolConnectionHandler connectionHandler, ISwitchParameterMetadata switchParameterMetadata = null)
        {
            ConnectionHandler = connectionHandler;
            // When no metadata is passed, a DefaultSwitchParameterMetadata is created, so this
            // property is never null after construction.
            SwitchParameterMetadata = switchParameterMetadata ?? new DefaultSwitchParameterMetadata();
        }

        /// <summary>
        /// This function opens a connection to a specific device
        /// </summary>
        /// <returns></returns>
        public bool Connect()
        {
            // Opening and closing are delegated to the handler, and the handler's report is
            // returned unchanged.
            return ConnectionHandler.Connect();
        }

        /// <summary>
        /// This function closes the connection to the usb communication.
        /// </summary>
        /// <returns></returns>
        public bool Disconnect()
        {
            return ConnectionHandler.Disconnect();
        }

        /// <summary>
        /// This function clears all recieve and send buffers.
        /// </summary>
        public void ClearBuffers()
        {
            // Every failure path here calls this, so bytes from a broken or half-read reply are
            // not taken as the start of the next reply.
            ConnectionHandler.ClearBuffers();
        }

        /// <summary>
        /// The command and the mapping run in one try block. A transport error, a timeout, a CRC
        /// failure or an exception thrown by successMapper therefore all end the same way: the
        /// buffers are cleared and a failed result is returned, with Result set to default(T) and
        /// ErrorMessage copied from the exception.
        /// </summary>
        protected ES2PResult<T> ExecuteCommand<T>(Func<byte[]> commandInvoker, Func<byte[], ES2PResult<T>> successMapper)
        {
            try
            {
                var response = commandInvoker();
                return successMapper(response);
            }
            catch (Exception ex)
            {
                ClearBuffers();
                return new ES2PResult<T>
                {
                    Result = default(T),
                    IsSuccess = false,
                    Exception = ex,
                    ErrorMessage = ex.Message
                };
            }
        }

        protected string ReadAsciiString(byte[] buffer, int index, int count)
        {
            // ASCII decoding turns any byte above 0x7F into '?', and an index or count past the
            // buffer end throws an out-of-range exception.
            return Encoding.ASCII.GetString(buffer, index, count);
        }

        protected bool TryParseLong(byte[] buffer, int index, int count, out long value)
        {
            value = 0;
            // The initial zero is overwritten by TryParse and stays 0 when parsing fails.
            // NumberStyles.Integer accepts surrounding white space and a leading sign, so a field
            // such as "+0000150" parses to 150.
            return long.TryParse(ReadAsciiString(buffer, index, count), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }

        protected bool TryParseInt(byte[] buffer, int index, int count, out int value)
        {
            value = 0;
            return int.TryParse(ReadAsciiString(buffer, index, count), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }

        protected bool TryParseByte(byte[] buffer, int index, int count, out byte value)
        {
            value = 0;
            // Values outside 0 to 255, such as "300", make TryParse return false rather than wrap.
            return byte.TryParse(ReadAsciiString(buffer, index, count), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }

        protected bool TryParseFloat(byte[] buffer, int index, int count, out float value)
        {
            value = 0;
            // Commas are replaced with periods before parsing with the invariant culture, so both
            // "12,5" and "12.5" give 12.5.
            return float.TryParse(ReadAsciiString(buffer, index, count).Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        protected bool TryParseDouble(byte[] buffer, int index, int count, out double value)
        {
            value = 0;
            // Same comma handling as the float parser, so a reply written with either decimal
            // separator parses the same.
            return double.TryParse(ReadAsciiString(buffer, index, count).Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        protected internal byte[] TriggerSwitchPoint_SU_Raw(TriggerSwitchPointCommand command, int responseLength)
        {
            // The command text built by the TriggerSwitchPointCommand is sent unchanged, and the
            // caller picks the reply length.
            return ConnectionHandler.CommandSender(command.ToCommandString(), responseLength);
        }

        protected internal byte[] WriteSwitchParameter_SV_Raw(byte switchId, byte parameterId, string payload, int responseLength)
        {
            // Each id is cast to a char and placed in the command text, which the handler encodes
            // as UTF-8. Ids up to 127 travel as one raw byte; ids from 128 to 255 become two
            // bytes. For switch 1, parameter 2 and payload "10", the bytes are 'S', 'V', 0x01,
            // 0x02, '1', '0'.
            var command = $"SV{(char)switchId}{(char)parameterId}{payload}";
            return ConnectionHandler.CommandSender(command, responseLength);
        }

        protected internal byte[] ReadSwitchParameter_SW_Raw(byte switchId, byte parameterId, int responseLength)
        {
            // Uses the same id encoding as the write command, without a payload.
            var command = $"SW{(char)switchId}{(char)parameterId}";
            return ConnectionHandler.CommandSender(command, responseLength);
        }

        protected internal byte[] AutoRequestSwitchStatus_SX_Raw(bool enable, int responseLength)
        {
            // true sends "SXE" and false sends "SXD".
            var payload = enable ? 'E' : 'D';
            return ConnectionHandler.CommandSender($"SX{payload}", responseLength);
        }

        /// <summary>
        /// Looks up the reply length for a parameter id in the metadata object, so the raw switch
        /// calls can be given a matching responseLength.
        /// </summary>
        protected internal int GetSwitchParameterResponseLength(byte parameterId) =>
            SwitchParameterMetadata.GetResponseLength(parameterId);

        /// <summary>
        /// This function read the current firmware version.
        /// </summary>
        /// <returns></returns>
        public ES2PResult<FirmwareProtocolVersion> GetFirmwareVersion_IV()
        {
            // Tries the 25-byte reply layout first and falls back to the 19-byte layout. The outer
            // catch turns any other exception into a failed result with an empty
            // FirmwareProtocolVersion.
            try
            {
                // Version for V3
                var isLongResponse = false;

                var major = String.Empty;
                var minor = String.Empty;
                var patch = String.Empty;
                var build = String.Empty;

                var protocolMajor = String.Empty;
                var protocolMinor = String.Empty;
                var protocolPatch = String.Empty;

                // GetFirmwareVersion_V3
                try
                {
                    // Clearing before the first attempt keeps earlier unread bytes from shifting
                    // the offsets below.
                    ClearBuffers();
                    // 25 bytes with a CRC leave 16 data bytes. Offsets 0 to 9 hold firmware major,
                    // minor and patch (two characters each) and a four-character build. Offsets 10
                    // to 15 hold protocol major, minor and patch (two characters each).
                    var response = ConnectionHandler.CommandSender("IV", 25);

                    // Firmware version:
                    major = Encoding.UTF8.GetString(response, 0, 2);
                    minor = Encoding.UTF8.GetString(response, 2, 2);
                    patch = Encoding.UTF8.GetString(response, 4, 2);
                    build = Encoding.UTF8.GetString(response, 6, 4);

                    // Protocol version:
                    protocolMajor = Encoding.UTF8.GetString(response, 10, 2);
                    protocolMinor = Encoding.UTF8.GetString(response, 12, 2);
                    protocolPatch = Encoding.UTF8.GetString(response, 14, 2);

                    var firmwareVersion_V3 = Version.Create(major, minor, patch, build);
                    var protocolVersion_V3 = Version.Create(protocolMajor, protocolMinor, protocolPatch);

                    // This is set only right before returning, so the check below sees false
                    // whenever this block threw.
                    isLongResponse = true;

                    return new ES2PResult<FirmwareProtocolVersion>()
                    {
                        Result = new FirmwareProtocolVersion(firmwareVersion_V3, protocolVersion_V3),
                        IsSuccess = true,
                    };
                }
                catch (Exception)
                {
                    // A device that sends the shorter reply reaches this point only after the
                    // 25-byte wait times out. Clearing drops that partial reply before IV is sent
                    // again.
                    ClearBuffers();
                }

                if (isLongResponse == false)
                {

                    // GetFirmwareVersion_V2
                    try
                    {
                        ClearBuffers();
                        // 19 bytes leave 10 data bytes, which hold only the firmware fields at
                        // offsets 0 to 9; this layout has no protocol version.
                        var response = ConnectionHandler.CommandSender("IV", 19);

                        // Version for V2:
                        isLongResponse = false;
                        major = Encoding.UTF8.GetString(response, 0, 2);
                        minor = Encoding.UTF8.GetString(response, 2, 2);
                        patch = Encoding.UTF8.GetString(response, 4, 2);
                        build = Encoding.UTF8.GetString(response, 6, 4);

                        var firmwareVersion_V2 = Version.Create(major, minor, patch, build);
                        // An empty Version stands for the protocol version that this reply layout
                        // lacks.
                        return new ES2PResult<FirmwareProtocolVersion>()
                        {
                            Result = new FirmwareProtocolVersion(firmwareVersion_V2, new Version()), // empty protocol version
                            IsSuccess = true,
                        };
                    }
                    catch
                    {
                        // If both attempts fail, the code below returns IsSuccess false with no
                        // Exception set, unlike the outer catch.
                        ClearBuffers();
                    }
                }

                // Error
                return new ES2PResult<FirmwareProtocolVersion>()
                {
                    Result = new FirmwareProtocolVersion(), // empty protocol version
                    IsSuccess = false,
                };
            }
            catch (Exception e)
            {
                ClearBuffers();
                return new ES2PResult<FirmwareProtocolVersion>()
                {
                    Result = new FirmwareProtocolVersion(), // empty protocol version,
                    IsSuccess = false,
                    Exception = e,
                };
            }
        }

        /// <summary>
        /// This function read the sensor type of the connected sensor.
        /// </summary>
        /// <returns></returns>
        public ES2PResult<SensorType> GetSensorType_IT()
        {

            // A 10-byte reply leaves one data byte, an ASCII digit. For example, '2' parses to 2
            // and is returned only if SensorType defines that value. Both throws below are caught
            // by ExecuteCommand and become a failed result.
            return ExecuteCommand(
                commandInvoker: () => ConnectionHandler.CommandSender("IT", 10),
                successMapper: raw =>
                {
                    var sensorTypeText = ReadAsciiString(raw, 0, 1);
                    if (byte.TryParse(sensorTypeText, out var sensorType))
                    {
                        if (Enum.IsDefined(typeof(SensorType), sensorType))
                        {
                            return new ES2PResult<SensorType>
                            {
                                Result = (SensorType)sensorType,
                                IsSuccess = true
                            };
                        }
                        throw new ES2PException($"Sensor type is not defined. Value: {sensorType}");
                    }
                    throw new ES2PException("Response is not a valid number. Unable to parse. Response: " + sensorTypeText);
                });
        }

        /// <summary>
        /// This function reads the error state of the sensor: bit 0 a CRC error, bit 1 a failed parameter write.
        /// </summary>
        /// <returns></returns>
        public ES2PResult<ErrorState> GetErrorState_IE()
        {
            // The single data character is a decimal digit whose low bits are flags: '3' sets both
            // CrcCheck and WriteParameter, '2' sets only WriteParameter, and '0' or '4' sets
            // neither.
            return ExecuteCommand(
                commandInvoker: () => ConnectionHandler.CommandSender("IE", 10),
                successMapper: raw =>
                {
                    if (!TryParseByte(raw, 0, 1, out var errors))
                    {
                        throw new ES2PException("Response is not a valid number. Unable to parse. Response: " + ReadAsciiString(raw, 0, 1));
                    }
                    return new ES2PResult<ErrorState>
                    {
                        Result = new ErrorState { CrcCheck = (errors & 0x01) != 0, WriteParameter = (errors & 0x02) != 0 },
                        IsSuccess = true
                    };
                });
        }

        /// <summary>
        /// This function read the hardware version of the product
        /// </summary>
        /// <returns></returns>
        public ES2PResult<Version> GetHardwareVersion_IH()
        {
            try
            {
                // An 11-byte reply leaves two data characters, and these are passed to
                // Version.Create as the whole hardware version.
                var response = ConnectionHandler.CommandSender("IH", 11);
                var version = Encoding.UTF8.GetString(response, 0, 2);

                return new ES2PResult<Version>
                {
                    Result = Version.Create(version),
                    IsSuccess = true,
                };
            }
            catch (Exception e)
            {
                ClearBuffers();
                // On failure Result is an empty Version rather than null, so callers must check
                // IsSuccess.
                return new ES2PResult<Version>()
                {
                    Result = new Version(), // empty protocol version,
                    IsSuccess = false,
                    Exception = e,
                };
            }
        }

        /// <summary>
        /// This function gets the output type of the sensor.
        /// </summary>
        /// <returns></returns>
        protected internal byte[] GetOutputType_IO_Raw(int responseLength)
        {
            // These raw readers only send the two-letter query. The caller supplies the reply
            // length, decodes the data bytes and receives any exception.
            return ConnectionHandler.CommandSender("IO", responseLength);
        }

        /// <summary>  
        /// This function is used to get the current pwm frequency
        /// </summary>
        /// <returns></returns>
        protected internal byte[] GetPwmFrequency_IP_Raw(int responseLength)
        {
            return ConnectionHandler.CommandSender("IP", responseLength);
        }

        /// <summary>
        /// This function is used to get the measurement mode
        /// </summary>
        /// <returns></returns>
        protected internal byte[] GetMeasurementMode_IM_Raw(int responseLength)
        {
            return ConnectionHandler.CommandSender("IM", responseLength);
        }

        /// <summary>
        /// This function is read the upper and lower threshold of the pwm output
        /// </summary>
        /// <returns></returns>
        protected internal byte[] GetPwmThresholdValues_IB_Raw(int responseLength)
        {
            return ConnectionHandler.CommandSender("IB", responseLength);
        }

        /// <summary>
        /// This function is read the sensor temperature
        /// </summary>
        /// <returns></returns>
        protected internal byte[] GetSensorTemperature_IC_Raw(int responseLength)
        {
            return ConnectionHandler.CommandSender("IC", responseLength);
        }

        /// <summary>
        /// This function read the i2c node address of the sensor
        /// </summary>
        /// <returns></returns>
        public ES2PResult<int> GetI2CNodeAddress_IA()
        {
            try
            {
                // A 10-byte reply leaves one data character, so only addresses 0 to 9 can be read.
                // Any other character throws, and the catch returns Result 0 with IsSuccess false.
                var response = ConnectionHandler.CommandSender("IA", 10);
                var val = Encoding.UTF8.GetString(response, 0, 1);

                if (Int32.TryParse(val, out var res))
                {
                    return new ES2PResult<int>
                    {
                        Result = res,
                        IsSuccess = true,
                    };
                }

                throw new ES2PException("Response is not a valid number. Unable to parse. Response: " + val);
            }
            catch (Exception e)
            {
                ClearBuffers();
                return new ES2PResult<int>()
                {
                    Result = 0,
                    IsSuccess = false,
                    Exception = e,
                };
            }
        }

        /// <summary>
        /// This function read the serial number and prod week and year of the sensor
        /// </summary>
        /// <returns></returns>
        public ES2PResult<SerialNoProdWeek> GetSNandProdWeek_IS()
        {
            try
            {
                // 19 bytes leave 10 data characters: the serial number at 0 to 5, the production
                // year at 6 and 7, and the week at 8 and 9. For example, "0012342312" gives serial
                // 1234, year 23 and week 12.
                var response = ConnectionHandler.CommandSender("IS", 19);
                var serialNo = Encoding.UTF8.GetString(response, 0, 6);
                var prodYear = Encoding.UTF8.GetString(response, 6, 2);
                var prodWeek = Encoding.UTF8.GetString(response, 8, 2);

                // Fields are checked in the order serial, year, week, and the first one that fails
                // names itself in the exception. The catch then returns SerialNoProdWeek(0, 0, 0).
                if (Int32.TryParse(serialNo, out var serial))
                {
                    if (Int32.TryParse(prodYear, out var prodYearInt))
                    {
                        if (Int32.TryParse(prodWeek, out var prodWeekInt))
                        {
                            return new ES2PResult<SerialNoProdWeek>()
                            {
                                Result = new SerialNoProdWeek(serial, prodYearInt, prodWeekInt),
                                IsSuccess = true,
                            };
                        }
                        throw new ES2PException("Production week is not a valid number. Unable to parse. Response: " + prodWeek);
                    }
                    throw new ES2PException("Production year is not a valid number. Unable to parse. Response: " + prodYear);

                }
                throw new ES2PException("Serial number is not a valid number. Unable to parse. Response: " + serialNo);
            }
            catch (Exception e)
            {
                ClearBuffers();
                return new ES2PResult<SerialNoProdWeek>()
                {
                    Result = new SerialNoProdWeek(0, 0, 0),
                    IsSuccess = false,
                    Exception = e,
                };
            }
        }

        /// <summary>
        /// This function read the current customer calibration dataset
        /// </summary>
        /// <returns></returns>
        protected internal byte[] GetCustomerCalibrationDataset_IK_Raw(int responseLength)
        {
            // Only sends the query; the layout of the calibration data is left to the caller.
            return ConnectionHandler.CommandSender("IK", responseLength);
        }

        /// <summary>
        /// This function return a output value stream package
        /// </summary>
        /// <returns></returns>
        protected internal byte[] ReadOutputValue_RO_Raw(int responseLength)
        {
            return ConnectionHandler.CommandSender("RO", responseLength);
        }

        /// <summary>
        /// This function enables the output stream that is send by the ES2-PM.
        /// </summary>
        /// <returns></returns>
        protected internal byte[] EnableOutputStream_RE_Raw(int responseLength)
        {
            // Clearing first discards bytes already waiting, so the following read starts at the
            // reply to "REE".
            ConnectionHandler.ClearBuffers();
            return ConnectionHandler.CommandSender("REE", responseLength);
        }

        /// <summary>
        /// this function disables the output stream which is sent by the ES2-P.
        /// </summary>
        /// <returns></returns>
        protected internal byte[] DisableOutputStream_RE_Raw(int responseLength)
        {
            // Clears for the same reason before "RED" is sent.
            ConnectionHandler.ClearBuffers();
            return ConnectionHandler.CommandSender("RED", responseLength);
        }

        /// <summary>
        /// This function sets the output type to the provided value in the parameters.
        /// </summary>
        /// <returns></returns>
        protected internal byte[] SetOutputType_SO_Raw(byte outputType, int responseLength)
        {
            // The output type byte is written as decimal text, so 1 sends "SO1" and 12 sends
            // "SO12".
            return ConnectionHandler.CommandSender($"SO{outputType}", responseLength);
        }

        /// <summary>
        /// This function set a output stream time
        /// </summary>
        /// <returns></returns>
        public ES2PResult<bool> SetOutputStreamRepetitionFrequency_SF(ushort time)
        {
            // The range check sits outside the try block, so a value outside 100 to 10000 throws
            // ES2PException to the caller instead of returning a failed result.
            if (time < 100 || time > 10000)
            {
                throw new ES2PException($"Invalid output stream time: {time}. Time must be 100 <= x <= 10000");
            }

            try
            {
                // D5 pads the value to five digits: 100 sends "SF00100" and 10000 sends "SF10000".
                // Result is true only when the single data byte of the reply is '0'.
                var response = ConnectionHandler.CommandSender("SF" + String.Format("{0:D5}", time), 10);
                return new ES2PResult<bool>
                {
                    Result = response[0] == '0',
                    IsSuccess = true
                };
            }
            catch (Exception e)
            {
                ClearBuffers();
                return new ES2PResult<bool>
                {
                    Result = false,
                    IsSuccess = false,
                    Exception = e
                };
            }
        }

        /// <summary>
        /// This function enables checksum for the communication.
        /// </summary>
        /// <returns></returns>
        public ES2PResult<bool> EnableChecksum_SC()
        {
            // Returns success without contacting the device when the local flag already says
            // checksums are on, so this relies on the flag matching the device's setting.
            if (ConnectionHandler.CheckSumActive)
            {
                return new ES2PResult<bool>()
                {
                    Result = true,
                    IsSuccess = true
                };
            }
            try
            {
                // The payload byte 1 is appended as a raw byte after "SC", not as the character
                // '1'. CheckSumActive is still false here, so the request goes without a CRC, and
                // the handler reads two bytes fewer and skips the CRC check on the reply.
                var response = ConnectionHandler.CommandSender("SC", 10, 1);
                if (response[0] == '0')
                {
                    // The flag changes only after a '0' reply, and every later frame is then sent
                    // and checked with a CRC. Any other reply leaves the flag off and returns
                    // Result false with IsSuccess true.
                    ConnectionHandler.CheckSumActive = true;
                }
                return new ES2PResult<bool>()
                {
                    Exception = null,
                    IsSuccess = true,
                    Result = response[0] == '0'
                };
            }
            catch (Exception exception)
            {
                ClearBuffers();
                return new ES2PResult<bool>()
                {
                    Result = false,
                    IsSuccess = false,
                    Exception = exception,
                };
            }
        }

        /// <summary>
        /// This function disables checksum for the communication.
        /// </summary>
        /// <returns></returns>
        public ES2PResult<bool> DisableChecksum_SC()
        {
            // Mirrors the enable path: nothing is sent when the flag already says checksums are
            // off.
            if (!ConnectionHandler.CheckSumActive)
            {
                return new ES2PResult<bool>()
                {
                    Result = true,
                    IsSuccess = true
                };
            }
            try
            {
                // Payload byte 2 selects disabling. The flag is still true, so this request and
                // its reply still use the CRC.
                var response = ConnectionHandler.CommandSender("SC", 10, 2);
                if (response[0] == '0')
                {
                    // From here on, frames carry no CRC and replies are read two bytes shorter.
                    ConnectionHandler.CheckSumActive = false;
                }
                return new ES2PResult<bool>()
                {
                    Exception = null,
                    IsSuccess = true,
                    Result = response[0] == '0'
                };
            }
            catch (Exception exception)
            {
                ClearBuffers();
                return new ES2PResult<bool>()
                {
                    Result = false,
                    IsSuccess = false,
                    Exception = exception,
                };
            }
        }

        /// <summary>
        /// This function sets the PWM output of the sensor.
        /// </summary>
        /// <returns></returns>
        protected internal byte[] ChangePwmFrequency_SP_Raw(PwmFrequency frequency, int responseLength)
        {
            // The enum's numeric value is written as decimal text, so a member with value 3 sends
            // "SP3".
            return ConnectionHandler.CommandSender($"SP{(byte)frequency}", responseLength);
        }

        /// <summary>
        /// This function restore the factory default settings.
        /// </summary>
        /// <returns></returns>
        protected internal byte[] FactoryDefaultSettings_SI_Raw(int responseLength)
        {
            // The command carries the fixed argument "1" after "SI".
            return ConnectionHandler.CommandSender("SI1", responseLength);
        }

        /// <summary>
        /// This function sets the measurement mode.
        /// </summary>
        /// <returns></returns>
        protected internal byte[] SetMeasurementMode_SM_Raw(char mode, int responseLength)
        {
            // The mode character is appended as is, so 'A' sends "SMA".
            return ConnectionHandler.CommandSender("SM" + mode, responseLength);
        }

        /// <summary>
        /// To set the thresholds for the pwm mode this function can be used.
        /// </summary>
        /// <returns></returns>
        protected internal ES2PResult<bool> SetPwmThreshold_SB_Raw(long lowerLimit, long upperLimit)
        {
            try
            {
                // Each limit gets an explicit sign and at least seven digits. The negative section
                // supplies its own minus, so -150 and 2000 become "SB-0000150+0002000". Zero uses
                // the positive section and becomes "+0000000".
                var payload = String.Format("SB{0:+0000000;-0000000}{1:+0000000;-0000000}", lowerLimit, upperLimit);
                // Unlike the other raw methods, this one parses the reply and catches errors
                // itself, taking Result from the single data byte.
                var response = ConnectionHandler.CommandSender(payload, 10);
                return new ES2PResult<bool>()
                {
                    Result = response[0] == '0',
                    IsSuccess = true,
                };
            }
            catch (Exception e)
            {
                ClearBuffers();
                return new ES2PResult<bool>()
                {
                    Result = false,
                    IsSuccess = false,
                    Exception = e,
                };
            }
        }

        /// <summary>
        /// This function command changes the i2c node address.
        /// </summary>
        /// <returns></returns>
        public ES2PResult<bool> SetI2CNodeAddress_SA(int i2cAddress)
        {
            try
            {
                // The cast keeps the low 8 bits in the default unchecked context, so 300 becomes
                // 44. The byte is then sent as decimal text, so 44 sends "SA44".
                var address = (byte)i2cAddress;
                var response = ConnectionHandler.CommandSender($"SA{address}", 10);
                return new ES2PResult<bool>()
                {
                    Result = response[0] == '0',
                    IsSuccess = true,
                };
            }
            catch (Exception exception)
            {
                ClearBuffers();
                return new ES2PResult<bool>
                {
                    Result = false,
                    IsSuccess = false,
                    Exception = exception,
                };
            }
        }

        /// <summary>
        /// This function sets the customer calibration dataset
        /// </summary>
        /// <returns></returns>
        protected internal bool SetCustomerCalibrationDataset_SK_Raw(string payload, int responseLength)
        {
            try
            {
                // A reply with no data bytes, as with responseLength 0, makes the index throw. The
                // catch then returns false, the same as for a timeout or a CRC error.
                var response = ConnectionHandler.CommandSender("SK" + payload, responseLength);
                return response[0] == '0';
            }
            catch
            {
                ClearBuffers();
                return false;
            }
        }

        /// <summary>
        /// This function allows to read the stored factory calibration values
        /// </summary>
        /// <returns></returns>
        public byte[] ReadFactoryCalibration_PR_Raw(int responseLength)
        {
            // Unlike the other raw readers, this one is public; the caller decodes the data bytes
            // and handles exceptions.
            return ConnectionHandler.CommandSender("PR", responseLength);
        }

        /// <summary>
        /// This function can be used to overwrite the factory calibration
        /// </summary>
        /// <returns></returns>
        public bool WriteFactoryCalibration_PW_Raw(string payload, int responseLength)
        {
            try
            {
                // Returns false both for a reply other than '0' and for any exception, after
                // clearing the buffers.
                var response = ConnectionHandler.CommandSender("PW" + payload, responseLength);
                return response[0] == '0';
            }
            catch
            {
                ClearBuffers();
                return false;
            }
        }

        /// <summary>  
        /// This function to write a serial number into the sensor
        /// </summary>
        /// <returns></returns>
        public ES2PResult<bool> SetSerialNumber_PS(SerialNoProdWeek serialNoProdWeek)
        {
            try
            {
                // The three values are joined as their default text, with no separator or padding
                // added here, so their digit counts set the command length. For example, serial
                // 123456, year 23 and week 12 send "PS1234562312".
                var response = ConnectionHandler.CommandSender($"PS{serialNoProdWeek.SerialNo}{serialNoProdWeek.ProdYear}{serialNoProdWeek.ProdWeek}", 10);
                return new ES2PResult<bool>()
                {
                    Result = response[0] == '0',
                    IsSuccess = true
                };
            }
            catch (Exception exception)
            {
                ClearBuffers();
                return new ES2PResult<bool>()
                {
                    Result = false,
                    IsSuccess = false,
                    Exception = exception,
                };
            }
        }


        /// <summary>
        /// This function is used to read the stm uid
        /// </summary>
        /// <returns></returns>
        public ES2PResult<string> ReadStmUid_PU()
        {
            try
            {
                // 33 bytes leave 24 data bytes, all decoded as ASCII text. Any failure returns
                // "NA".
                var response = ConnectionHandler.CommandSender("PU", 33);
                var stmUid = Encoding.ASCII.GetString(response, 0, response.Length);
                return new ES2PResult<string>
                {
                    Result = stmUid,
                    IsSuccess = true
                };
            }
            catch (Exception e)
            {
                ClearBuffers();
                return new ES2PResult<string>
                {
                    Result = "NA",
                    IsSuccess = false,
                    Exception = e
                };
            }
        }

        /// <summary>
        /// This function switches the sensor to its boot loader. The sensor does not answer.
        /// </summary>
        /// <returns></returns>
        public ES2PResult<object> SwitchToBootLoaderState_PB()
        {
            // Reply length 0 makes CommandSender return right after writing, without reading, so
            // success means only that the write did not throw.
            return ExecuteCommand<object>(
                commandInvoker: () => ConnectionHandler.CommandSender("PB", 0),
                successMapper: _ => new ES2PResult<object> { IsSuccess = true });
        }

        /// <summary>
        /// This function sets the sensor type
        /// </summary>
        /// <returns></returns>
        public ES2PResult<bool> SetSensorType_PY_Raw(SensorType sensorType)
        {
            try
            {
                // With reply length 0 no reply is read, so the response is empty and the result is
                // true whenever the write does not throw.
                var response = ConnectionHandler.CommandSender($"PY{(byte)sensorType}",0);
                return new ES2PResult<bool>()
                {
                    Result = response.Length == 0,
                    IsSuccess = response.Length == 0,
                };
            }
            catch (Exception exception)
            {
                ClearBuffers();
                return new ES2PResult<bool>()
                {
                    Result = false,
                    IsSuccess = false,
                    Exception = exception,
                };
            }
        }
    }
}
