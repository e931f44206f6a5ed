/*
 * Talks to a sensor over the ES2P command set and turns each supported command into a request and
 * a typed ES2PResult. Most reads pass two lambdas to the inherited ExecuteCommand: one issues the
 * raw request, and the other decodes the reply bytes as fixed-width ASCII fields, throwing
 * ES2PException with the offending text when a field will not parse. Commands this firmware lacks
 * return a failed result carrying NotSupportedException and send nothing. SetMeasurementMode_SM
 * and SetOutputType_SO instead catch every exception themselves, clear the buffers and report the
 * failure in the result. Connect(OutputType, int) opens the transport, sets the output type and
 * then waits the given delay.
 */
using System;
using System.Threading;
using System.Text;

using GALLANIX.Framework.Communication20.TransportLayer;
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;


namespace GALLANIX.Framework.Communication20.Protocol.ES2P
{
    /// <summary>
    /// Provides methods and properties specific to the ES2P protocol for sensors with a XCRX firmware.
    /// </summary>
    public class ES2PProtocol_XCRX : ES2PProtocolAbstractBase, IES2PProtocolDifBase, IES2PProtocolBase
    {
        /// <summary>
        /// Only SetSensorType assigns this, and it is kept locally; SetSensorType_PY sends a type
        /// to the sensor but does not update this property.
        /// </summary>
        public SensorType SensorType { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ES2PProtocol_XCRX"/> class.
        /// </summary>
        /// <param name="transportLayer">Datalayer component providing function call for reading and writing data via IO connection.</param>
        /// <param name="senderAddress">Sender address for communication.</param>
        /// <param name="targetAddress">Target address for communication.</param>
        /// <param name="type">Type of communication.</param>
        public ES2PProtocol_XCRX(
            ITransportLayer transportLayer,
            byte senderAddress,
            byte targetAddress,
            Interface.TransmissionType type) : base(transportLayer, senderAddress, targetAddress, type)
        {
        }
        /// <summary>
        /// Builds the protocol on an existing connection handler, whereas the other constructor
        /// hands a transport layer, both addresses and the transmission type to the base.
        /// </summary>
        public ES2PProtocol_XCRX(
            IES2PProtocolConnectionHandler connectionHandler) : base(connectionHandler)
        {
        }
        public void SetSensorType(SensorType sensorType)
        {
            this.SensorType = sensorType;
        }
        /// <summary>
        /// Throws ES2PException only when the inherited Connect cannot open the transport. After
        /// that, a failed SO does not throw but comes back as a false return: for example
        /// OutputType.PWM is rejected inside SetOutputType_SO and this method returns false.
        /// </summary>
        public bool Connect(OutputType outputType, int delayAfterSetOutputType)
        {
            if (!Connect())
            {
                throw new ES2PException("Can not open transport layer.");
            }
            var connectSetOutputTypeResult = SetOutputType_SO(outputType).Result;
            // Blocks the calling thread for the given number of milliseconds, even when SO failed,
            // before the result is returned.
            Thread.Sleep(delayAfterSetOutputType);
            return connectSetOutputTypeResult;
        }
        /// <summary>
        /// Retrieves the current output type setting of the sensor.
        /// </summary>
        /// <returns>
        /// An ES2PResult containing the output type if successful, or null if the operation fails.
        /// </returns>
        public override ES2PResult<OutputType> GetOutputType_IO()
        {
            return ExecuteCommand<OutputType>(
                () => GetOutputType_IO_Raw(10),
                raw =>
                {
                    // The first reply character is parsed as a decimal number and mapped to
                    // OutputType, so '2' becomes value 2. A number with no matching member yields
                    // OutputType.NA instead of failing, while a non-digit throws.
                    string outputValue = ReadAsciiString(raw, 0, 1);
                    if (!byte.TryParse(outputValue, out byte outputNumber))
                    {
                        throw new ES2PException("Response is not a valid number. Unable to parse. Response: " + outputValue);
                    }
                    OutputType outputType =
                        Enum.IsDefined(typeof(OutputType), outputNumber)
                            ? (OutputType)Enum.ToObject(typeof(OutputType), outputNumber)
                            : OutputType.NA;

                    return new ES2PResult<OutputType> { Result = outputType, IsSuccess = true };
                }
            );
        }
        public override ES2PResult<PwmFrequency> GetPwmFrequency_IP()
        {
            return ExecuteCommand<PwmFrequency>(
                // ip.0\r -> ip.1\r
                () => GetPwmFrequency_IP_Raw(10),
                raw =>
                {
                    // Decodes the same way as GetOutputType_IO: the first character is read as a
                    // number, an undefined number gives PwmFrequency.NA and a non-number throws.
                    string pwmValue = ReadAsciiString(raw, 0, 1);

                    if (byte.TryParse(pwmValue, out byte pwmNumber))
                    {
                        PwmFrequency pwm =
                            Enum.IsDefined(typeof(PwmFrequency), pwmNumber)
                                ? (PwmFrequency)Enum.ToObject(typeof(PwmFrequency), pwmNumber)
                                : PwmFrequency.NA;
                        return new ES2PResult<PwmFrequency> { Result = pwm, IsSuccess = true };
                    }
                    throw new ES2PException("Response is not a valid number. Unable to parse. Response: " + pwmValue);
                }
            );
        }
        public override ES2PResult<TMeasurementMode> GetMeasurementMode_IM<TMeasurementMode>()
        {
            return ExecuteCommand<TMeasurementMode>(
                // im.\r -> im.1\r
                () => GetMeasurementMode_IM_Raw(10),
                raw =>
                {
                    // Unlike the IO and IP readers, the raw byte itself is the enum value, not a
                    // parsed digit. A reply of '1' is byte 49 and matches only a member whose
                    // value is 49; undefined bytes fall back to MeasurementMode.NA converted into
                    // TMeasurementMode.
                    byte measurementMode = raw[0];
                    TMeasurementMode modeState =
                        Enum.IsDefined(typeof(TMeasurementMode), measurementMode)
                                    ? (TMeasurementMode)Enum.ToObject(typeof(TMeasurementMode), measurementMode)
                                    : (TMeasurementMode)Enum.ToObject(typeof(TMeasurementMode), (byte)MeasurementMode.NA); // '0'
                    return new ES2PResult<TMeasurementMode> { Result = modeState, IsSuccess = true };
                }
            );
        }
        public override ES2PResult<PwmThreshold> GetPwmThresholdValues_IB()
        {
            // Result holds a zero threshold pair rather than null, and IsSuccess false together
            // with the exception marks the call as unsupported.
            return new ES2PResult<PwmThreshold>
            {
                Result = new PwmThreshold(0, 0),
                IsSuccess = false,
                Exception = new NotSupportedException("PWM threshold reading is not supported by XCRX sensors.")
            };
        }
        public override ES2PResult<double> GetSensorTemperature_IC()
        {
            return ExecuteCommand<double>(
                // ic.\r -> ic.20.01\r
                () => GetSensorTemperature_IC_Raw(17),
                raw =>
                {
                    // Parses the first eight reply characters as a double. On failure the same
                    // eight characters are read back as text only to build the exception message.
                    if (!TryParseDouble(raw, 0, 8, out double temperatureValue))
                    {
                        string temperatureString = ReadAsciiString(raw, 0, 8);
                        throw new ES2PException("Response is not a valid number. Unable to parse. Response: " + temperatureString);
                    }
                    return new ES2PResult<double>
                    {
                        Result = temperatureValue,
                        IsSuccess = true
                    };
                }
            );
        }
        /// <summary>
        /// Reading the customer calibration dataset is not supported by XCRX sensors.
        /// </summary>
        /// <typeparam name="TValue">The type of the calibration dataset value.</typeparam>
        /// <returns>A failed result carrying a <see cref="NotSupportedException"/>.</returns>
        public override ES2PResult<TValue> GetCustomerCalibrationDataset_IK<TValue>()
        {
            return new ES2PResult<TValue>
            {
                Result = default,
                IsSuccess = false,
                Exception = new NotSupportedException("Customer calibration dataset is not supported by XCRX sensors.")
            };
        }
        /// <summary>
        /// Splits the reply into three 8-character ASCII fields at offsets 0, 8 and 16, holding
        /// capacitive (long), resistance (long) and temperature (float). Fields are checked in that
        /// order, so the first one that fails to parse throws ES2PException quoting that field.
        /// </summary>
        public override ES2PResult<TValue> ReadOutputValue_RO<TValue>()
        {
            return ExecuteCommand<TValue>(
                 () => ReadOutputValue_RO_Raw(33),
                 raw =>
                 {
                     string switch1 = ReadAsciiString(raw, 0, 8);
                     string switch2 = ReadAsciiString(raw, 8, 8);
                     string switchesResult = ReadAsciiString(raw, 16, 8);
                     // This is in the 00012345\r
                     if (!TryParseLong(raw, 0, 8, out long capacitiveValue))
                     {
                         string capaString = ReadAsciiString(raw, 0, 8);
                         throw new ES2PException("Response is not a valid number. Unable to parse. Response: " + capaString);
                     }
                     // This is in the 00000123\r
                     if (!TryParseLong(raw, 8, 8, out long resistanceValue))
                     {
                         string resiString = ReadAsciiString(raw, 8, 8);
                         throw new ES2PException("Response is not a valid number. Unable to parse. Response: " + resiString);
                     }
                     // This is in the 000012.34\r
                     if (!TryParseFloat(raw, 16, 8, out float temperatureValue))
                     {
                         string temperatureString = ReadAsciiString(raw, 16, 8);
                         throw new ES2PException("Response is not a valid number. Unable to parse. Response: " + temperatureString);
                     }

                     var retVal = new XCRX_OutputValue(
                         capacitive: capacitiveValue,
                         resistance: resistanceValue,
                         temperature: temperatureValue);
                     retVal.Switch_1_State = this.GetSwitchState(switch1);
                     retVal.Switch_2_State = this.GetSwitchState(switch2);

                     // The double cast through object compiles for any TValue, but it throws
                     // InvalidCastException inside the parser unless TValue is XCRX_OutputValue or
                     // a type it derives from or implements.
                     return new ES2PResult<TValue>
                     {
                         Result = (TValue)(object)retVal,
                         IsSuccess = true
                     };
                 }
             );
        }
        /// <summary>
        /// Returns true only when the text has at least eight characters and its second character
        /// is a nonzero digit. So "01000000" gives true, "00000000" or "0x000000" gives false, and
        /// any shorter text gives false without being inspected.
        /// </summary>
        private bool GetSwitchState(string readRes)
        {
            bool res = false;
            if (readRes.Length >= 8)
            {
                if (int.TryParse(readRes.Substring(1, 1), out int swState))
                {
                    res = (swState != 0);
                }
            }
            return res;
        }

        public override ES2PResult<bool> DisableOutputStream_RE()
        {
            return ExecuteCommand<bool>(
                () => DisableOutputStream_RE_Raw(10),
                raw =>
                {
                    // IsSuccess is true for any reply that reaches the parser, but Result is true
                    // only if the first character is 'D'. Any other character therefore reports
                    // success with a false result.
                    string result = ReadAsciiString(raw, 0, 1);
                    return new ES2PResult<bool> { Result = result == "D", IsSuccess = true };
                }
            );
        }
        public override ES2PResult<bool> EnableOutputStream_RE()
        {
            return ExecuteCommand<bool>(
                () => EnableOutputStream_RE_Raw(10),
                raw =>
                {
                    // Works like DisableOutputStream_RE, except that the acknowledgement character
                    // checked is 'E'.
                    string result = ReadAsciiString(raw, 0, 1);
                    return new ES2PResult<bool> { Result = result == "E", IsSuccess = true };
                }
            );
        }

        public override ES2PResult<bool> ChangePwmFrequency_SP(PwmFrequency frequency)
        {
            return new ES2PResult<bool>
            {
                Result = false,
                IsSuccess = false,
                Exception = new NotSupportedException("Changing PWM frequency is not supported by XCRX sensors.")
            };
        }
        /// <summary>
        /// Restoring factory default settings is not supported by XCRX sensors.
        /// </summary>
        /// <returns>
        /// A failed result carrying a <see cref="NotSupportedException"/>.
        /// </returns>
        public override ES2PResult<bool> FactoryDefaultSettings_SI()
        {
            return new ES2PResult<bool>
            {
                Result = false,
                IsSuccess = false,
                Exception = new NotSupportedException("Factory default settings command is not supported by XCRX sensors.")
            };
        }
        /// <summary>
        /// Setting the customer calibration dataset is not supported by XCRX sensors.
        /// </summary>
        /// <typeparam name="TValue">The type of the calibration dataset value.</typeparam>
        /// <param name="value">The calibration dataset value of type <typeparamref name="TValue"/>.</param>
        /// <returns>
        /// A failed result carrying a <see cref="NotSupportedException"/>.
        /// </returns>
        public override ES2PResult<bool> SetCustomerCalibrationDataset_SK<TValue>(TValue value)
        {
            return new ES2PResult<bool>
            {
                Result = false,
                IsSuccess = false,
                Exception = new NotSupportedException("Setting customer calibration dataset is not supported by XCRX sensors.")
            };
        }
        /*
         * sm.F\r -> sm.0\r
         */
        public override ES2PResult<bool> SetMeasurementMode_SM<TMeasurementMode>(TMeasurementMode mode)
        {
            try
            {
                // Convert.ToByte takes the enum's numeric value, which is then sent as one ASCII
                // character: value 70 goes out as 'F', as in the sm.F example above. A value above
                // 255 throws OverflowException, and under ASCII the values 128 and above decode as
                // '?'.
                byte toSend = Convert.ToByte(mode);
                var modeText = System.Text.Encoding.ASCII.GetString(new byte[] { toSend });

                var raw = SetMeasurementMode_SM_Raw(modeText[0], 10);
                // Only the first reply byte matters, and '0' means accepted. An empty or null
                // reply throws here and the catch turns it into a failed result.
                string result = Encoding.UTF8.GetString(raw, 0, 1);
                return new ES2PResult<bool> { Result = result[0] == '0', IsSuccess = true };
            }
            catch (Exception ex)
            {
                // Every exception from this method ends here, whether from conversion, the
                // transport or decoding. The buffers are cleared and the exception travels in the
                // result instead of being thrown.
                ClearBuffers();
                return new ES2PResult<bool> { Result = false, IsSuccess = false, Exception = ex };
            }
        }
        /// <summary>
        /// Sets the output type on the sensor.
        /// </summary>
        /// <param name="outputType">The OutputType to set.</param>
        /// <returns>
        /// An ES2PResult containing true if the output type is set successfully, or false if the operation fails.
        /// </returns>
        public override ES2PResult<bool> SetOutputType_SO(OutputType outputType)
        {
            try
            {
                // The rejection is thrown inside the try, so a disallowed type also clears the
                // buffers and returns as a failed result rather than an exception.
                if (outputType == OutputType.NA || outputType == OutputType.PWM)
                    throw new ES2PException(string.Format("Output type '{0}' is not allowed for this sensor.", outputType));

                // Unlike SetMeasurementMode_SM, the numeric enum value itself goes to the raw
                // call, not its ASCII character. No reply is inspected, so success only means the
                // raw call returned without throwing.
                byte toSend = Convert.ToByte(outputType);
                SetOutputType_SO_Raw(toSend, 0);
                return new ES2PResult<bool> { Result = true, IsSuccess = true };
            }
            catch (Exception ex)
            {
                ClearBuffers();
                return new ES2PResult<bool> { Result = false, IsSuccess = false, Exception = ex };
            }
        }
        public override ES2PResult<TValue> ReadFactoryCalibration_PR<TValue>()
        {
            return new ES2PResult<TValue>
            {
                Result = default,
                IsSuccess = false,
                Exception = new NotSupportedException("Reading the factory calibration is not supported by XCRX sensors.")
            };
        }
        public override ES2PResult<bool> WriteFactoryCalibration_PW<TValue>(TValue value)
        {
            return new ES2PResult<bool>
            {
                Result = false,
                IsSuccess = false,
                Exception = new NotSupportedException("Writing the factory calibration is not supported by XCRX sensors.")
            };
        }
        public override ES2PResult<bool> SetPwmThreshold_SB(long lowerLimit, long upperLimit)
        {
            return new ES2PResult<bool>
            {
                Result = false,
                IsSuccess = false,
                Exception = new NotSupportedException("Setting PWM thresholds is not supported by XCRX sensors.")
            };
        }
        public ES2PResult<bool> TriggerSwitchPoint_SU(TriggerSwitchPointCommand command)
        {
            // A null command throws ArgumentNullException straight to the caller before anything
            // is sent, rather than returning a failed result.
            if (command != null)
            {
                return ExecuteCommand<bool>(
                    // su.\r -> su.D\r
                    () => TriggerSwitchPoint_SU_Raw(command, 0),
                    _ =>
                    {
                        // The reply content is not checked; any reply that reaches this parser
                        // counts as success.
                        return new ES2PResult<bool> { Result = true, IsSuccess = true };
                    }
                );
            }
            throw new ArgumentNullException(nameof(command));
        }
        public ES2PResult<bool> WriteSwitchParameter_SV(SwitchId switchId, ISwitchParameterValue parameterValue)
        {
            // Both ids are narrowed to bytes and the value supplies its own protocol text. As with
            // SU, a null value throws before sending and the reply is not examined.
            if (parameterValue != null)
            {
                return ExecuteCommand<bool>(
                    () => WriteSwitchParameter_SV_Raw((byte)switchId, (byte)parameterValue.ParameterId, parameterValue.ToProtocolString(), 0),
                    _ =>
                    {
                        return new ES2PResult<bool> { Result = true, IsSuccess = true };
                    }
                );
            }
            throw new ArgumentNullException(nameof(parameterValue));
        }
        public ES2PResult<T> ReadSwitchParameter_SW<T>(SwitchId switchId, SwitchParameterId parameterId) where T : ISwitchParameterValue
        {
            // The expected reply size depends on the parameter id, so it is worked out before the
            // request and passed to the raw read.
            int responseLength = GetSwitchParameterResponseLength((byte)parameterId);
            return ExecuteCommand<T>(
                () => ReadSwitchParameter_SW_Raw((byte)switchId, (byte)parameterId, responseLength),
                raw =>
                {
                    // The first two reply bytes are dropped before parsing, so a 6-byte reply
                    // leaves a 4-byte payload. A reply shorter than two bytes gives a negative
                    // array size and throws OverflowException.
                    byte[] payloadBytes = new byte[raw.Length - 2];
                    Array.Copy(raw, 2, payloadBytes, 0, payloadBytes.Length);
                    if (SwitchParameterParser.TryParse(parameterId, payloadBytes, out var value))
                    {
                        T parsedValue;
                        // SwitchParameterParser picks the concrete value type from the parameter
                        // id. If that type is not T, the exception names both the expected and the
                        // actual type.
                        if (value is T typedValue)
                        {
                            parsedValue = typedValue;
                        }
                        else
                        {
                            throw new InvalidOperationException($"Expected type {typeof(T).Name}, got {value?.GetType().Name ?? "null"}");
                        }
                        return new ES2PResult<T> { Result = parsedValue, IsSuccess = true };
                    }
                    // The id is printed as two hex digits, so parameter 10 appears as 0A.
                    throw new InvalidOperationException($"Failed to deserialize parameter ID {(byte)parameterId:X2}");
                }
            );
        }
        public ES2PResult<bool> AutoRequestSwitchStatus_SX(bool enable)
        {
            // As with SU and SV, success only means the exchange completed; the reply is ignored
            // whether enabling or disabling.
            return ExecuteCommand<bool>(
                () => AutoRequestSwitchStatus_SX_Raw(enable, 0),
                _ =>
                {
                    return new ES2PResult<bool> { Result = true, IsSuccess = true };
                }
            );
        }
        public ES2PResult<bool> SetSensorType_PY(SensorType sensorType)
        {
            // Passes the raw method's result through unchanged and leaves the SensorType property
            // as it was.
            return SetSensorType_PY_Raw(sensorType);
        }


        #region IES2PProtocolBase
        /// <summary>
        /// These explicit implementations are reachable only through an IES2PProtocolBase
        /// reference. Each forwards unchanged to the inherited member of the same name, so the
        /// behaviour lives in the base class.
        /// </summary>
        ES2PResult<bool> IES2PProtocolBase.EnableChecksum_SC()
        {
            return EnableChecksum_SC();
        }

        /// <summary>
        /// Disables the checksum functionality.
        /// </summary>
        /// <returns>
        /// An ES2PResult containing true if the checksum functionality is disabled successfully, or null if the operation fails.
        /// </returns>
        ES2PResult<bool> IES2PProtocolBase.DisableChecksum_SC()
        {
            return DisableChecksum_SC();
        }

        /*
         * ok.\r
         */
        ES2PResult<bool> IES2PProtocolBase.SetOutputStreamRepetitionFrequency_SF(ushort time)
        {
            return SetOutputStreamRepetitionFrequency_SF(time);
        }

        /*
         * ok.\r
         */
        ES2PResult<bool> IES2PProtocolBase.SetI2CNodeAddress_SA(int i2cAddress)
        {
            return SetI2CNodeAddress_SA(i2cAddress);
        }

        /// <summary>
        /// Switches the sensor to boot loader state.
        /// </summary>
        /// <returns>
        /// An ES2PResult containing an object representing the boot loader state if successful, or null if the operation fails.
        /// </returns>
        ES2PResult<object> IES2PProtocolBase.SwitchToBootLoaderState_PB()
        {
            return SwitchToBootLoaderState_PB();
        }

        /// <summary>
        /// Sets the serial number of the sensor.
        /// </summary>
        /// <param name="serialNoProdWeek">The serial number and production week to set.</param>
        /// <returns>
        /// An ES2PResult containing true if the serial number is set successfully, or null if the operation fails.
        /// </returns>
        ES2PResult<bool> IES2PProtocolBase.SetSerialNumber_PS(SerialNoProdWeek serialNoProdWeek)
        {
            return SetSerialNumber_PS(serialNoProdWeek);
        }

        /// <summary>
        /// Reads the STM UID of the sensor.
        /// </summary>
        /// <returns>
        /// An ES2PResult containing the STM UID as a string if successful, or null if the operation fails.
        /// </returns>
        ES2PResult<string> IES2PProtocolBase.ReadStmUid_PU()
        {
            return ReadStmUid_PU();
        }
        #endregion
    }
}
