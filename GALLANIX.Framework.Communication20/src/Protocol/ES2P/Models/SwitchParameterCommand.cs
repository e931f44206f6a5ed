using System;
using System.Text;

namespace GALLANIX.Framework.Communication20.Protocol.ES2P.Models
{
    /// <summary>
    /// Represents a command to write a switch parameter (SV command).
    /// Format: SV[Address][Parameter ID][Payload]
    /// </summary>
    public class SwitchParameterCommand
    {
        /// <summary>
        /// The device address that the command applies to
        /// </summary>
        public SwitchId SwitchId { get; set; }

        /// <summary>
        /// The parameter payload to write
        /// </summary>
        public SwitchParameterPayload Payload { get; set; }

        /// <summary>
        /// Initializes a new instance of the SwitchParameterCommand class.
        /// </summary>
        /// <param name="switchId">The device address.</param>
        /// <param name="payload">The parameter payload (must not be null).</param>
        public SwitchParameterCommand(SwitchId switchId, SwitchParameterPayload payload)
        {
            // SwitchId is stored unchecked. Payload is required because ToCommandString
            // dereferences it for both the parameter id and the value text.
            SwitchId = switchId;
            Payload = payload ?? throw new ArgumentNullException(nameof(payload));
        }

        /// <summary>
        /// Creates a write command for a logic parameter.
        /// </summary>
        /// <param name="switchId">The device address.</param>
        /// <param name="logic">The switch logic setting.</param>
        /// <returns>A new SwitchParameterCommand for writing logic.</returns>
        public static SwitchParameterCommand CreateLogic(SwitchId switchId, SwitchLogic logic)
        {
            // The parameter id sent on the wire comes from the payload's ParameterId. This factory
            // does not pass one.
            return new SwitchParameterCommand(switchId, new LogicPayload(logic));
        }

        /// <summary>
        /// Creates a write command for a mode parameter.
        /// </summary>
        /// <param name="switchId">The device address.</param>
        /// <param name="mode">The switch mode setting.</param>
        /// <returns>A new SwitchParameterCommand for writing mode.</returns>
        public static SwitchParameterCommand CreateMode(SwitchId switchId, SwitchMode mode)
        {
            return new SwitchParameterCommand(switchId, new ModePayload(mode));
        }

        /// <summary>
        /// Creates a write command for a hardware type parameter.
        /// </summary>
        /// <param name="switchId">The device address.</param>
        /// <param name="hardwareType">The switch hardware type setting.</param>
        /// <returns>A new SwitchParameterCommand for writing hardware type.</returns>
        public static SwitchParameterCommand CreateHardwareType(SwitchId switchId, SwitchHardwareType hardwareType)
        {
            return new SwitchParameterCommand(switchId, new HardwareTypePayload(hardwareType));
        }

        /// <summary>
        /// Creates a write command for a numeric parameter.
        /// </summary>
        /// <param name="switchId">The device address.</param>
        /// <param name="parameterId">The parameter ID.</param>
        /// <param name="value">The numeric value.</param>
        /// <param name="decimalPlaces">Decimal places for the value (default: 2).</param>
        /// <returns>A new SwitchParameterCommand for writing the numeric parameter.</returns>
        public static SwitchParameterCommand CreateNumeric(SwitchId switchId, SwitchParameterId parameterId, float value, int decimalPlaces = 2)
        {
            // decimalPlaces is handed to NumericPayload unchanged. The point and hysteresis
            // factories below rely on its default of 2.
            return new SwitchParameterCommand(switchId, new NumericPayload(parameterId, value, decimalPlaces));
        }

        /// <summary>
        /// Creates a write command for set point X value.
        /// </summary>
        /// <param name="switchId">The device address.</param>
        /// <param name="xValue">The X value.</param>
        /// <returns>A new SwitchParameterCommand for writing set point X.</returns>
        public static SwitchParameterCommand CreateSetPointXValue(SwitchId switchId, float xValue)
        {
            // Set and reset point factories take the default of 2 decimal places.
            return CreateNumeric(switchId, SwitchParameterId.SetPointXValue, xValue);
        }

        /// <summary>
        /// Creates a write command for set point Y value.
        /// </summary>
        /// <param name="switchId">The device address.</param>
        /// <param name="yValue">The Y value.</param>
        /// <returns>A new SwitchParameterCommand for writing set point Y.</returns>
        public static SwitchParameterCommand CreateSetPointYValue(SwitchId switchId, float yValue)
        {
            return CreateNumeric(switchId, SwitchParameterId.SetPointYValue, yValue);
        }

        /// <summary>
        /// Creates a write command for reset point X value.
        /// </summary>
        /// <param name="switchId">The device address.</param>
        /// <param name="xValue">The X value.</param>
        /// <returns>A new SwitchParameterCommand for writing reset point X.</returns>
        public static SwitchParameterCommand CreateResetPointXValue(SwitchId switchId, float xValue)
        {
            return CreateNumeric(switchId, SwitchParameterId.ResetPointXValue, xValue);
        }

        /// <summary>
        /// Creates a write command for reset point Y value.
        /// </summary>
        /// <param name="switchId">The device address.</param>
        /// <param name="yValue">The Y value.</param>
        /// <returns>A new SwitchParameterCommand for writing reset point Y.</returns>
        public static SwitchParameterCommand CreateResetPointYValue(SwitchId switchId, float yValue)
        {
            return CreateNumeric(switchId, SwitchParameterId.ResetPointYValue, yValue);
        }

        /// <summary>
        /// Creates a write command for hysteresis.
        /// </summary>
        /// <param name="switchId">The device address.</param>
        /// <param name="hysteresis">The hysteresis value.</param>
        /// <returns>A new SwitchParameterCommand for writing hysteresis.</returns>
        public static SwitchParameterCommand CreateHysteresis(SwitchId switchId, float hysteresis)
        {
            // Hysteresis keeps the default 2 decimal places, unlike the delay and pulse width
            // factories below, which pass 0.
            return CreateNumeric(switchId, SwitchParameterId.Hysteresis, hysteresis);
        }

        /// <summary>
        /// Creates a write command for delay set point.
        /// </summary>
        /// <param name="switchId">The device address.</param>
        /// <param name="delayMs">The delay in milliseconds (0-999999ms).</param>
        /// <returns>A new SwitchParameterCommand for writing set point delay.</returns>
        public static SwitchParameterCommand CreateDelaySetPoint(SwitchId switchId, float delayMs)
        {
            // Passes 0 decimal places instead of the default 2, matching the documented range of
            // whole milliseconds from 0 to 999999.
            return CreateNumeric(switchId, SwitchParameterId.DelaySetPoint, delayMs, 0);
        }

        /// <summary>
        /// Creates a write command for delay reset point.
        /// </summary>
        /// <param name="switchId">The device address.</param>
        /// <param name="delayMs">The delay in milliseconds (0-999999ms).</param>
        /// <returns>A new SwitchParameterCommand for writing reset point delay.</returns>
        public static SwitchParameterCommand CreateDelayResetPoint(SwitchId switchId, float delayMs)
        {
            return CreateNumeric(switchId, SwitchParameterId.DelayResetPoint, delayMs, 0);
        }

        /// <summary>
        /// Creates a write command for minimum pulse width.
        /// </summary>
        /// <param name="switchId">The device address.</param>
        /// <param name="pulseWidthMs">The pulse width in milliseconds (0-999999ms).</param>
        /// <returns>A new SwitchParameterCommand for writing minimum pulse width.</returns>
        public static SwitchParameterCommand CreateMinimumPulseWidth(SwitchId switchId, float pulseWidthMs)
        {
            return CreateNumeric(switchId, SwitchParameterId.MinimumPulseWidth, pulseWidthMs, 0);
        }

        /// <summary>
        /// Creates a raw command with unformatted payload.
        /// </summary>
        /// <param name="switchId">The device address.</param>
        /// <param name="parameterId">The parameter ID.</param>
        /// <param name="rawValue">Raw string value to send.</param>
        /// <returns>A new SwitchParameterCommand with raw payload.</returns>
        public static SwitchParameterCommand CreateRaw(SwitchId switchId, SwitchParameterId parameterId, string rawValue)
        {
            // rawValue is passed to RawPayload without any length or format check in this class.
            return new SwitchParameterCommand(switchId, new RawPayload(parameterId, rawValue));
        }

        /// <summary>
        /// Converts the command to its protocol string representation.
        /// </summary>
        /// <returns>The command string in ES2P format.</returns>
        public string ToCommandString()
        {
            // The frame is "SV", then the address, then the parameter id, then the payload text.
            // No separator or terminator is added here.
            var builder = new StringBuilder();
            builder.Append("SV");
            // The address and parameter id are each written as one character whose code equals the
            // byte value, not as decimal digits: id 9 becomes U+0009, not '9'. An ASCII-only
            // encoder cannot represent values above 127.
            builder.Append((char)(byte)SwitchId);
            builder.Append((char)(byte)Payload.ParameterId);
            // The payload text is appended as rendered. Its length is not checked against the
            // metadata lengths of 1, 6 or 8 characters.
            builder.Append(Payload.ToProtocolString());
            
            return builder.ToString();
        }
    }
}
