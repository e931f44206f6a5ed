/*
 * Implements the LCPB variant of the ES2P command set on top of ES2PProtocolAbstractBase, which
 * provides the raw command calls and parsing helpers. Each command calls a matching *_Raw method
 * with a fixed expected response length, then decodes ASCII fields at fixed offsets into an
 * ES2PResult. The fields are a single character or 8-character blocks at offsets 0, 8, 16 and so
 * on. Some commands catch errors inline, call ClearBuffers and return IsSuccess = false. Others
 * pass an invoker and a success mapper to ExecuteCommand. Connect(outputType, delay) opens the
 * transport before sending the output type.
 */
using GALLANIX.Framework.Communication20.Interface;
using GALLANIX.Framework.Communication20.TransportLayer;

using System.Collections.Generic;

namespace GALLANIX.Framework.Communication20.Protocol.ES2P
{
	/// <summary>
	/// Adds LCPB-specific decoding and command validation to the shared ES2P base, and forwards
	/// several IES2PProtocolBase members to the base explicitly.
	/// </summary>
	public class ES2PProtocol_LCPB : ES2PProtocolAbstractBase, IES2PProtocolDifBase, IES2PProtocolBase
	{
		#region - Class members -

		/// <summary>
		/// Changed only through SetSensorType, because the setter is private.
		/// </summary>
		public SensorType SensorType { get; private set; }

		#endregion

		#region - Constructors, destructors, etc. -
		/// <summary>
		/// Passes the transport layer, both bus addresses and the transmission type unchanged to
		/// the base constructor.
		/// </summary>
		public ES2PProtocol_LCPB(ITransportLayer transportLayer, byte senderAddress, byte targetAddress, TransmissionType type)
			: base(transportLayer, senderAddress, targetAddress, type)
		{
		}

		/// <summary>
		/// Builds the protocol around an existing connection handler, with no further setup here.
		/// </summary>
		public ES2PProtocol_LCPB(IES2PProtocolConnectionHandler connectionHandler)
			: base(connectionHandler)
		{ }

		#endregion

		#region - Methods -

		public void SetSensorType(SensorType sensorType)
		{
			SensorType = sensorType;
		}

		/// <summary>
		/// The transport must open first, and a failed open throws instead of returning false. The
		/// return value is the Result of SetOutputType_SO, which turns both a rejected type and a
		/// caught error into false. Thread.Sleep then blocks the caller for the given number of
		/// milliseconds, even when setting the type failed.
		/// </summary>
		public bool Connect(OutputType outputType, int delayAfterSetOutputType)
		{
			if (!Connect())
			{
				throw new ES2PException("Can not open transport layer.");
			}

			bool retVal = SetOutputType_SO(outputType).Result;
			System.Threading.Thread.Sleep(delayAfterSetOutputType);

			return retVal;
		}

		/// <summary>
		/// Expects a 10-byte reply and uses only its first character as a digit. For example, a
		/// reply starting with "3" gives byte 3, which is cast to OutputType if that value is
		/// defined and otherwise falls back to default(OutputType) rather than failing.
		/// </summary>
		public override ES2PResult<OutputType> GetOutputType_IO() => ExecuteCommand(
			commandInvoker: () => GetOutputType_IO_Raw(responseLength: 10),
			successMapper: raw =>
			{
				string resultAsString = ReadAsciiString(raw, 0, 1);

				byte result;
				if (!byte.TryParse(resultAsString, out result))
					throw new ES2PException("Response is not a valid number. Unable to parse. Response: " + resultAsString);

				// Enum.IsDefined is given a byte, so it works only while the enum's underlying
				// type is byte; for any other underlying type it throws ArgumentException.
				OutputType outputType = System.Enum.IsDefined(typeof(OutputType), result) ?
					(OutputType)System.Enum.ToObject(typeof(OutputType), result) : default(OutputType);

				return new ES2PResult<OutputType>() { Result = outputType, IsSuccess = true };
			});

		/// <summary>
		/// Decodes like GetOutputType_IO, but an undefined digit maps to PwmFrequency.NA. A caught
		/// error also returns NA with IsSuccess false.
		/// </summary>
		public override ES2PResult<PwmFrequency> GetPwmFrequency_IP()
		{
			try
			{
				// Get raw data from sensor (10bytes)
				byte[] raw = GetPwmFrequency_IP_Raw(responseLength: 10);
				// Convert ASCII bytes to string
				string resultAsString = System.Text.Encoding.UTF8.GetString(raw, 0, 1);

				// Parse to byte
				byte result;
				if (byte.TryParse(resultAsString, out result))
				{
					// Convert value ES2P number and return
					return new ES2PResult<PwmFrequency>()
					{
						Result = System.Enum.IsDefined(typeof(PwmFrequency), result) ? (PwmFrequency)System.Enum.ToObject(typeof(PwmFrequency), result) : PwmFrequency.NA,
						IsSuccess = true
					};
				}
				else
				{
					// Throw exception
					throw new ES2PException("Response is not a valid number. Unable to parse. Response: " + resultAsString);
				}
			}
			catch (System.Exception ex)
			{
				// Clears the buffers before reporting failure, so an unread or partly read reply
				// is not taken as the answer to the next command.
				ClearBuffers();
				return new ES2PResult<PwmFrequency>() { Result = PwmFrequency.NA, IsSuccess = false, Exception = ex };
			}
		}

		/// <summary>
		/// Unlike the other getters, the first reply byte is used as the numeric value itself
		/// rather than parsed as a digit. A reply starting with 0x41 gives value 65, which matches
		/// how SetMeasurementMode_SM sends the mode as one ASCII character. An unknown value or an
		/// error yields MeasurementMode.NA's numeric value converted into TMeasurementMode.
		/// </summary>
		public override ES2PResult<TMeasurementMode> GetMeasurementMode_IM<TMeasurementMode>()
		{
			try
			{
				byte[] raw = GetMeasurementMode_IM_Raw(10);
				return new ES2PResult<TMeasurementMode>()
				{
					Result = System.Enum.IsDefined(typeof(TMeasurementMode), raw[0]) ?
						(TMeasurementMode)System.Enum.ToObject(typeof(TMeasurementMode), raw[0]) : (TMeasurementMode)System.Enum.ToObject(typeof(TMeasurementMode), (byte)MeasurementMode.NA),
					IsSuccess = true
				};
			}
			catch (System.Exception ex)
			{
				ClearBuffers();
				return new ES2PResult<TMeasurementMode>() { Result = (TMeasurementMode)System.Enum.ToObject(typeof(TMeasurementMode), (byte)MeasurementMode.NA), IsSuccess = false, Exception = ex };
			}
		}

		/// <summary>
		/// Reads a 25-byte reply holding two 8-character signed integers, the lower limit at offset
		/// 0 and the upper at offset 8. For example, "+0001000" parses to 1000.
		/// </summary>
		public override ES2PResult<Models.PwmThreshold> GetPwmThresholdValues_IB()
		{
			try
			{
				// Get raw data from sensor
				byte[] raw = GetPwmThresholdValues_IB_Raw(responseLength: 25);
				// Convert ASCII bytes to string
				string lowerLimitString = System.Text.Encoding.UTF8.GetString(raw, 0, 8);
				string upperLimitString = System.Text.Encoding.UTF8.GetString(raw, 8, 8);

				// Parse to long
				long low, up;
				// The lower limit is checked first, so when both fields are bad only the lower
				// one's text appears in the error. Any failure returns a PwmThreshold of (0, 0).
				if (long.TryParse(lowerLimitString, out low))
				{
					if (long.TryParse(upperLimitString, out up))
					{
						return new ES2PResult<Models.PwmThreshold>()
						{
							Result = new Models.PwmThreshold(low, up),
							IsSuccess = true
						};
					}
					else
					{
						// Throw exception
						throw new ES2PException("Upper limit response is not a valid number. Unable to parse. Response: " +
							upperLimitString);
					}
				}
				else
				{
					// Throw exception
					throw new ES2PException("Lower limit response is not a valid number. Unable to parse. Response: " +
						lowerLimitString);
				}
			}
			catch (System.Exception ex)
			{
				ClearBuffers();
				return new ES2PResult<Models.PwmThreshold>() { Result = new Models.PwmThreshold(0, 0), IsSuccess = false, Exception = ex };
			}
		}

		/// <summary>
		/// Expects a 17-byte reply and parses only its first 8 characters as the temperature. The
		/// same slice is re-read as text solely for the error message.
		/// </summary>
		public override ES2PResult<double> GetSensorTemperature_IC() => ExecuteCommand(
			commandInvoker: () => GetSensorTemperature_IC_Raw(responseLength: 17),
			successMapper: raw =>
			{
				if (!TryParseDouble(raw, 0, 8, out double temperature))
				{
					var resultAsString = ReadAsciiString(raw, 0, 8);
					throw new ES2PException("Response is not a valid number. Unable to parse. Response: " + resultAsString);
				}

				return new ES2PResult<double>() { Result = temperature, IsSuccess = true };
			});

		/// <summary>
		/// Reads a 41-byte reply with four 8-character fields in the order gain2, offset2, gain4,
		/// offset4. The gains are parsed as float and the offsets as long, and the first field that
		/// fails stops decoding.
		/// </summary>
		public override ES2PResult<TValue> GetCustomerCalibrationDataset_IK<TValue>() => ExecuteCommand(
			commandInvoker: () => GetCustomerCalibrationDataset_IK_Raw(responseLength: 41),
			successMapper: raw =>
			{
				if (!TryParseFloat(raw, 0, 8, out float gain2))
				{
					var resultAsString = ReadAsciiString(raw, 0, 8);
					throw new ES2PException("Gain2 response is not a valid number. Unable to parse. Response: " + resultAsString);
				}

				if (!TryParseLong(raw, 8, 8, out long offset2))
				{
					var resultAsString = ReadAsciiString(raw, 8, 8);
					throw new ES2PException("Offset2 response is not a valid number. Unable to parse. Response: " + resultAsString);
				}

				if (!TryParseFloat(raw, 16, 8, out float gain4))
				{
					var resultAsString = ReadAsciiString(raw, 16, 8);
					throw new ES2PException("Gain4 response is not a valid number. Unable to parse. Response: " + resultAsString);
				}

				if (!TryParseLong(raw, 24, 8, out long offset4))
				{
					var resultAsString = ReadAsciiString(raw, 24, 8);
					throw new ES2PException("Offset4 response is not a valid number. Unable to parse. Response: " + resultAsString);
				}

				// This dataset carries no temperatures, so both temperature slots are set to 0f.
				// The cast to TValue throws InvalidCastException unless TValue is compatible with
				// LCPB_CalibrationData.
				Models.ICalibrationValue data = new Models.LCPB_CalibrationData(gain2, offset2, 0f, gain4, offset4, 0f);
				return new ES2PResult<TValue>() { Result = (TValue)data, IsSuccess = true };
			});

		/// <summary>
		/// Reads a 41-byte reply as four consecutive 8-character signed integers and keeps their
		/// order when building LCPB_OutputValue.
		/// </summary>
		public override ES2PResult<TValue> ReadOutputValue_RO<TValue>() => ExecuteCommand(
			commandInvoker: () => ReadOutputValue_RO_Raw(responseLength: 41),
			successMapper: raw =>
			{
				var registers = new List<long>();

				for (int i = 0; i < 4; i++)
				{
					// Field i starts at i * 8, so register 2 is read from characters 16 to 23. The
					// first field that cannot be parsed ends the loop, and its text is reported.
					if (!TryParseLong(raw, i * 8, 8, out long data))
					{
						var resultAsString = ReadAsciiString(raw, i * 8, 8);
						throw new ES2PException("Response is not a valid number. Unable to parse. Response: " + resultAsString);
					}

					registers.Add(data);
				}

				Models.IOutputValue outputValue = new Models.LCPB_OutputValue(registers[0], registers[1], registers[2], registers[3]);
				return new ES2PResult<TValue>() { Result = (TValue)outputValue, IsSuccess = true };
			});

		/// <summary>
		/// Sends the disable request and checks for the single acknowledgement character "D". Any
		/// other character still gives IsSuccess true but Result false, so callers must check both.
		/// </summary>
		public override ES2PResult<bool> DisableOutputStream_RE()
		{
			try
			{
				byte[] raw = DisableOutputStream_RE_Raw(10);
				var result = System.Text.Encoding.UTF8.GetString(raw, 0, 1);

				return new ES2PResult<bool>() { Result = result == "D", IsSuccess = true };
			}
			catch (System.Exception ex)
			{
				ClearBuffers();
				return new ES2PResult<bool>() { Result = false, IsSuccess = false, Exception = ex };
			}
		}

		/// <summary>
		/// Same pattern as DisableOutputStream_RE, with "E" as the expected acknowledgement.
		/// </summary>
		public override ES2PResult<bool> EnableOutputStream_RE()
		{
			try
			{
				byte[] raw = EnableOutputStream_RE_Raw(10);
				var result = System.Text.Encoding.UTF8.GetString(raw, 0, 1);

				return new ES2PResult<bool>() { Result = result == "E", IsSuccess = true };
			}
			catch (System.Exception ex)
			{
				ClearBuffers();
				return new ES2PResult<bool>() { Result = false, IsSuccess = false, Exception = ex };
			}
		}

		/// <summary>
		/// NA and SWITCH are refused before anything is sent, and the thrown exception is caught
		/// below into a failed result. Other values are sent as their numeric byte, and a reply
		/// starting with '0' counts as accepted.
		/// </summary>
		public override ES2PResult<bool> SetOutputType_SO(OutputType outputType)
		{
			try
			{
				if (outputType == OutputType.NA || outputType == OutputType.SWITCH)
				{
					throw new ES2PException(string.Format("Output type '{0}' is not allowed for this sensor.", outputType));
				}
				// Convert.ToByte goes through the enum's numeric value and throws
				// OverflowException for values above 255, which the catch turns into IsSuccess
				// false.
				byte val = System.Convert.ToByte(outputType);
				byte[] raw = SetOutputType_SO_Raw(val, 10);
				string result = System.Text.Encoding.UTF8.GetString(raw, 0, 1);

				return new ES2PResult<bool>() { Result = result[0] == '0', IsSuccess = true };
			}
			catch (System.Exception ex)
			{
				ClearBuffers();
				return new ES2PResult<bool>() { Result = false, IsSuccess = false, Exception = ex };
			}
		}

		/// <summary>
		/// Passes the frequency enum straight to the raw call; a first reply character of '0' means
		/// the sensor accepted it.
		/// </summary>
		public override ES2PResult<bool> ChangePwmFrequency_SP(PwmFrequency frequency)
		{
			try
			{
				byte[] raw = ChangePwmFrequency_SP_Raw(frequency, 10);
				string result = System.Text.Encoding.UTF8.GetString(raw, 0, 1);

				return new ES2PResult<bool>() { Result = result[0] == '0', IsSuccess = true };
			}
			catch (System.Exception ex)
			{
				ClearBuffers();
				return new ES2PResult<bool>() { Result = false, IsSuccess = false, Exception = ex };
			}
		}

		/// <summary>
		/// Only the first reply character is checked, and '0' is read as success.
		/// </summary>
		public override ES2PResult<bool> FactoryDefaultSettings_SI()
		{
			try
			{
				byte[] raw = FactoryDefaultSettings_SI_Raw(10);
				string result = System.Text.Encoding.UTF8.GetString(raw, 0, 1);

				return new ES2PResult<bool>() { Result = result[0] == '0', IsSuccess = true };
			}
			catch (System.Exception ex)
			{
				ClearBuffers();
				return new ES2PResult<bool>() { Result = false, IsSuccess = false, Exception = ex };
			}
		}

		/// <summary>
		/// The mode's numeric value is sent as one ASCII character; for example, value 49 is sent
		/// as '1'. Values above 127 come out as '?' because Encoding.ASCII replaces non-ASCII
		/// bytes.
		/// </summary>
		public override ES2PResult<bool> SetMeasurementMode_SM<TMeasurementMode>(TMeasurementMode mode)
		{
			try
			{
				byte val = System.Convert.ToByte(mode);
				string modeText = System.Text.Encoding.ASCII.GetString(new byte[] { val });

				byte[] raw = SetMeasurementMode_SM_Raw(modeText[0], 10);
				string result = System.Text.Encoding.UTF8.GetString(raw, 0, 1);

				return new ES2PResult<bool>() { Result = result[0] == '0', IsSuccess = true };
			}
			catch (System.Exception ex)
			{
				ClearBuffers();
				return new ES2PResult<bool>() { Result = false, IsSuccess = false, Exception = ex };
			}
		}

		/// <summary>
		/// Accepts only LCPB_CalibrationData and builds four fields of 8 characters each: a signed
		/// gain, for example 1.7324 as "+01.7324", and a signed 7-digit offset, for example
		/// "+5187181". string.Format uses the current culture, which can produce a comma decimal
		/// separator. A gain of 100 or more, or an offset with more than 7 digits, makes its field
		/// wider because the format never truncates.
		/// </summary>
		public override ES2PResult<bool> SetCustomerCalibrationDataset_SK<TValue>(TValue value)
		{
			try
			{
				Models.LCPB_CalibrationData data = value as Models.LCPB_CalibrationData;

				if (data == null)
				{
					throw new ES2PException("Value is not a valid calibration data.");
				}

				// Build the string to send. E.g;
				var serialData =
						string.Format("{0:+00.0000;-00.0000}", data.capaTEC2.Gain) + // +1.7324
						string.Format("{0:+0000000;-0000000}", data.capaTEC2.Offset) + // +5187181
						string.Format("{0:+00.0000;-00.0000}", data.capaTEC4.Gain) + // +1.7324
						string.Format("{0:+0000000;-0000000}", data.capaTEC4.Offset); // +5187181

				// LCPB expects the floats to have a "." as decimal separator.
				serialData = serialData.Replace(",", ".");

				// The raw call's boolean becomes Result; IsSuccess only means that no exception
				// occurred.
				bool result = SetCustomerCalibrationDataset_SK_Raw(serialData, 10);
				return new ES2PResult<bool>() { Result = result, IsSuccess = true };
			}
			catch (System.Exception ex)
			{
				ClearBuffers();
				return new ES2PResult<bool>() { Result = false, IsSuccess = false, Exception = ex };
			}
		}

		/// <summary>
		/// Returns the base result unchanged, with no try/catch or ClearBuffers at this level.
		/// </summary>
		public override ES2PResult<bool> SetPwmThreshold_SB(long lowerLimit, long upperLimit)
		{
			return SetPwmThreshold_SB_Raw(lowerLimit, upperLimit);
		}

		public ES2PResult<bool> TriggerSwitchPoint_SU(Models.TriggerSwitchPointCommand triggerSwitchPoint) => throw new System.NotImplementedException();
		public ES2PResult<bool> WriteSwitchParameter_SV(Models.SwitchId switchId, Models.ISwitchParameterValue parameterValue) => throw new System.NotImplementedException();
		public ES2PResult<T> ReadSwitchParameter_SW<T>(Models.SwitchId switchId, Models.SwitchParameterId parameterId) where T : Models.ISwitchParameterValue => throw new System.NotImplementedException();
		public ES2PResult<bool> AutoRequestSwitchStatus_SX(bool enable) => throw new System.NotImplementedException();

		/// <summary>
		/// Expects a 57-byte reply with six 8-character fields: gain2, offset2, gain4, offset4,
		/// temp2 and temp4. Fields ending in 2 fill the first register set and fields ending in 4
		/// the second. Any failure returns default(TValue).
		/// </summary>
		public override ES2PResult<TValue> ReadFactoryCalibration_PR<TValue>()
		{
			try
			{
				// Get raw data from sensor
				byte[] raw = ReadFactoryCalibration_PR_Raw(57);
				// Convert ASCII bytes to string
				string gain2, offset2, gain4, offset4, temp2, temp4;
				gain2 = System.Text.Encoding.UTF8.GetString(raw, 0, 8);
				offset2 = System.Text.Encoding.UTF8.GetString(raw, 8, 8);
				gain4 = System.Text.Encoding.UTF8.GetString(raw, 16, 8);
				offset4 = System.Text.Encoding.UTF8.GetString(raw, 24, 8);
				temp2 = System.Text.Encoding.UTF8.GetString(raw, 32, 8);
				temp4 = System.Text.Encoding.UTF8.GetString(raw, 40, 8);

				// Parse to float
				float reg1_gain, reg2_gain, reg1_temp, reg2_temp;
				long reg1_offset, reg2_offset;
				// Floats are parsed with the invariant culture and NumberStyles.Number, which
				// accepts a sign and "." but no exponent; for example, "+01.7324" gives 1.7324f.
				// The offsets are parsed with long.TryParse and the current culture.
				if (!float.TryParse(gain2, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out reg1_gain))
					throw new ES2PException("Gain2 response is not a valid number. Unable to parse. Response: " + gain2);
				if (!long.TryParse(offset2, out reg1_offset))
					throw new ES2PException("Offset2 response is not a valid number. Unable to parse. Response: " + offset2);
				if (!float.TryParse(gain4, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out reg2_gain))
					throw new ES2PException("Gain4 response is not a valid number. Unable to parse. Response: " + gain4);
				if (!long.TryParse(offset4, out reg2_offset))
					throw new ES2PException("Offset4 response is not a valid number. Unable to parse. Response: " + offset4);
				if (!float.TryParse(temp2, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out reg1_temp))
					throw new ES2PException("Temp2 response is not a valid number. Unable to parse. Response: " + temp2);
				if (!float.TryParse(temp4, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out reg2_temp))
					throw new ES2PException("Temp4 response is not a valid number. Unable to parse. Response: " + temp4);

				// Prepare the calibration data
				Models.ICalibrationValue data = new Models.LCPB_CalibrationData(reg1_gain, reg1_offset, reg1_temp,
					reg2_gain, reg2_offset, reg2_temp);

				return new ES2PResult<TValue>() { Result = (TValue)data, IsSuccess = true };
			}
			catch (System.Exception ex)
			{
				ClearBuffers();
				return new ES2PResult<TValue>() { Result = default(TValue), IsSuccess = false, Exception = ex };
			}
		}
		/// <summary>
		/// Writes the same 8-character gain and offset fields as SetCustomerCalibrationDataset_SK,
		/// then appends both temperatures in the gain format, for example 0.0521 as "+00.0521".
		/// That gives 48 characters when every value fits its width.
		/// </summary>
		public override ES2PResult<bool> WriteFactoryCalibration_PW<TValue>(TValue value)
		{
			try
			{
				Models.LCPB_CalibrationData data = value as Models.LCPB_CalibrationData;

				if (data == null)
				{
					throw new ES2PException("Value is not a valid calibration data.");
				}

				// Build the string to send. E.g:
				var serialData =
                        string.Format("{0:+00.0000;-00.0000}", data.capaTEC2.Gain) + // +1.7324
						string.Format("{0:+0000000;-0000000}", data.capaTEC2.Offset) + // +5187181
						string.Format("{0:+00.0000;-00.0000}", data.capaTEC4.Gain) + // +1.7324
						string.Format("{0:+0000000;-0000000}", data.capaTEC4.Offset) + // +5187181
						string.Format("{0:+00.0000;-00.0000}", data.capaTEC2.Temperature) + // +00.0521
						string.Format("{0:+00.0000;-00.0000}", data.capaTEC4.Temperature);// +00.0521

				// LCPB expects the floats to have a "." as decimal separator.
				serialData = serialData.Replace(",", ".");

				// Result carries the raw write's boolean; a wrong value type or a formatting error
				// takes the catch path instead.
				bool result = WriteFactoryCalibration_PW_Raw(serialData, 10);
				return new ES2PResult<bool>() { Result = result, IsSuccess = true };
			}
			catch (System.Exception ex)
			{
				ClearBuffers();
				return new ES2PResult<bool>() { Result = false, IsSuccess = false, Exception = ex };
			}
		}

		public ES2PResult<bool> SetSensorType_PY(SensorType sensorType) => throw new System.NotImplementedException();

		/// <summary>
		/// These explicit interface members forward to the inherited methods of the same names, so
		/// calls made through IES2PProtocolBase reach the base behavior.
		/// </summary>
		ES2PResult<bool> IES2PProtocolBase.EnableChecksum_SC() => EnableChecksum_SC();
		ES2PResult<bool> IES2PProtocolBase.DisableChecksum_SC() => DisableChecksum_SC();
		ES2PResult<bool> IES2PProtocolBase.SetOutputStreamRepetitionFrequency_SF(ushort time) => SetOutputStreamRepetitionFrequency_SF(time);
		ES2PResult<bool> IES2PProtocolBase.SetI2CNodeAddress_SA(int i2cAddress) => SetI2CNodeAddress_SA(i2cAddress);
		ES2PResult<object> IES2PProtocolBase.SwitchToBootLoaderState_PB() => SwitchToBootLoaderState_PB();
		ES2PResult<bool> IES2PProtocolBase.SetSerialNumber_PS(Models.SerialNoProdWeek serialNoProdWeek) => SetSerialNumber_PS(serialNoProdWeek);
		ES2PResult<string> IES2PProtocolBase.ReadStmUid_PU() => ReadStmUid_PU();
		#endregion
	}
}
