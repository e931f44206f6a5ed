using System;
using System.Text;

namespace GALLANIX.Framework.Communication20.Protocol.ES2P.Models
{
    /// <summary>
    /// Switch logic parameter (NO/NC)
    /// </summary>
    public class SwitchLogicParameter : ISwitchParameterValue
    {
        /// <summary>
        /// Parameter ID for the logic parameter
        /// </summary>
        public SwitchParameterId ParameterId => SwitchParameterId.Logic;

        /// <summary>
        /// The switch logic setting
        /// </summary>
        public SwitchLogic Logic { get; }

        /// <summary>
        /// Initializes a new instance of SwitchLogicParameter
        /// </summary>
        /// <param name="logic">The switch logic</param>
        public SwitchLogicParameter(SwitchLogic logic)
        {
            Logic = logic;
        }

        /// <summary>
        /// Converts the parameter to protocol string format
        /// </summary>
        /// <returns>The protocol string representation</returns>
        public string ToProtocolString()
        {
            // Writes one character whose code is the enum's numeric value, the same raw byte
            // TryParse accepts, not an ASCII digit.
            return ((char)(byte)Logic).ToString();
        }

        /// <summary>
        /// Attempts to parse a SwitchLogicParameter from bytes
        /// </summary>
        /// <param name="payloadBytes">The byte array to parse</param>
        /// <param name="parameter">The parsed parameter</param>
        /// <returns>True if parsing succeeded</returns>
        public static bool TryParse(byte[] payloadBytes, out SwitchLogicParameter parameter)
        {
            parameter = null;
            
            // Exactly one byte is accepted. Longer payloads are rejected, not trimmed.
            if (payloadBytes == null || payloadBytes.Length != 1)
                return false;

            var logicByte = payloadBytes[0];
            // Enum.IsDefined throws ArgumentException when the boxed value's type differs from the
            // enum's underlying type, so this check relies on SwitchLogic being backed by byte. An
            // undefined byte returns false rather than yielding an unnamed enum value.
            if (!Enum.IsDefined(typeof(SwitchLogic), logicByte))
                return false;

            parameter = new SwitchLogicParameter((SwitchLogic)logicByte);
            return true;
        }
    }

    /// <summary>
    /// Switch mode parameter (Disabled/Positive/Negative/Bipolar)
    /// </summary>
    public class SwitchModeParameter : ISwitchParameterValue
    {
        /// <summary>
        /// Parameter ID for the mode parameter
        /// </summary>
        public SwitchParameterId ParameterId => SwitchParameterId.Mode;

        /// <summary>
        /// The switch mode setting
        /// </summary>
        public SwitchMode Mode { get; }

        /// <summary>
        /// Initializes a new instance of SwitchModeParameter
        /// </summary>
        /// <param name="mode">The switch mode</param>
        public SwitchModeParameter(SwitchMode mode)
        {
            Mode = mode;
        }

        /// <summary>
        /// Converts the parameter to protocol string format
        /// </summary>
        /// <returns>The protocol string representation</returns>
        public string ToProtocolString()
        {
            // Uses the same single raw-character encoding as SwitchLogicParameter.
            return ((char)(byte)Mode).ToString();
        }

        /// <summary>
        /// Attempts to parse a SwitchModeParameter from bytes
        /// </summary>
        /// <param name="payloadBytes">The byte array to parse</param>
        /// <param name="parameter">The parsed parameter</param>
        /// <returns>True if parsing succeeded</returns>
        public static bool TryParse(byte[] payloadBytes, out SwitchModeParameter parameter)
        {
            parameter = null;
            
            if (payloadBytes == null || payloadBytes.Length != 1)
                return false;

            var modeByte = payloadBytes[0];
            // As with the logic check, this relies on SwitchMode having byte as its underlying
            // type.
            if (!Enum.IsDefined(typeof(SwitchMode), modeByte))
                return false;

            parameter = new SwitchModeParameter((SwitchMode)modeByte);
            return true;
        }
    }

    /// <summary>
    /// Switch hardware type parameter (PNP/NPN)
    /// </summary>
    public class SwitchHardwareTypeParameter : ISwitchParameterValue
    {
        /// <summary>
        /// Parameter ID for the hardware type parameter
        /// </summary>
        public SwitchParameterId ParameterId => SwitchParameterId.HardwareType;

        /// <summary>
        /// The switch hardware type setting
        /// </summary>
        public SwitchHardwareType HardwareType { get; }

        /// <summary>
        /// Initializes a new instance of SwitchHardwareTypeParameter
        /// </summary>
        /// <param name="hardwareType">The switch hardware type</param>
        public SwitchHardwareTypeParameter(SwitchHardwareType hardwareType)
        {
            HardwareType = hardwareType;
        }

        /// <summary>
        /// Converts the parameter to protocol string format
        /// </summary>
        /// <returns>The protocol string representation</returns>
        public string ToProtocolString()
        {
            return ((char)(byte)HardwareType).ToString();
        }

        /// <summary>
        /// Attempts to parse a SwitchHardwareTypeParameter from bytes
        /// </summary>
        /// <param name="payloadBytes">The byte array to parse</param>
        /// <param name="parameter">The parsed parameter</param>
        /// <returns>True if parsing succeeded</returns>
        public static bool TryParse(byte[] payloadBytes, out SwitchHardwareTypeParameter parameter)
        {
            parameter = null;
            
            if (payloadBytes == null || payloadBytes.Length != 1)
                return false;

            var hardwareTypeByte = payloadBytes[0];
            // As with the logic check, this relies on SwitchHardwareType having byte as its
            // underlying type.
            if (!Enum.IsDefined(typeof(SwitchHardwareType), hardwareTypeByte))
                return false;

            parameter = new SwitchHardwareTypeParameter((SwitchHardwareType)hardwareTypeByte);
            return true;
        }
    }

    /// <summary>
    /// Numeric parameter (X/Y values, hysteresis, delays, pulse width)
    /// </summary>
    public class NumericSwitchParameter : ISwitchParameterValue
    {
        /// <summary>
        /// Parameter ID for this numeric parameter
        /// </summary>
        public SwitchParameterId ParameterId { get; }

        /// <summary>
        /// The numeric value of the parameter
        /// </summary>
        public long Value { get; }

        /// <summary>
        /// Expected byte array length for this parameter
        /// Set/Reset points are 8 ASCII characters, timing parameters are 6
        /// </summary>
        public int ExpectedByteLength { get; }

        /// <summary>
        /// Initializes a new instance of NumericSwitchParameter
        /// </summary>
        /// <param name="parameterId">The parameter ID</param>
        /// <param name="value">The numeric value</param>
        public NumericSwitchParameter(SwitchParameterId parameterId, long value)
        {
            ParameterId = parameterId;
            Value = value;
            // Any id outside 4 to 7 gets 6, including enum ids and unknown ids. An instance built
            // for id 1 therefore uses the 6-digit timing format.
            ExpectedByteLength = IsPointParameter(parameterId) ? 8 : 6;
        }

        /// <summary>
        /// Converts the parameter to protocol string format
        /// </summary>
        /// <returns>The protocol string representation</returns>
        public string ToProtocolString()
        {
            // Point parameters (X/Y values) use signed 8-digit format
            if (ExpectedByteLength == 8)
            {
                // Two format sections: non-negative values get '+' and negatives '-', each
                // followed by 7 zero-padded digits, 8 characters in all. 42 gives "+0000042", -5
                // gives "-0000005", 0 gives "+0000000". Magnitudes above 9999999 add digits beyond
                // 8 characters. The timing branch below pads to 6 digits with no sign, so 1500
                // gives "001500".
                return Value.ToString("+0000000;-0000000");
            }
            
            // Timing parameters use 6-digit format
            return Value.ToString("000000");
        }

        /// <summary>
        /// Attempts to parse a NumericSwitchParameter from bytes
        /// </summary>
        /// <param name="parameterId">The parameter ID being parsed</param>
        /// <param name="payloadBytes">The byte array to parse (6 or 8 ASCII characters)</param>
        /// <param name="parameter">The parsed parameter</param>
        /// <returns>True if parsing succeeded</returns>
        public static bool TryParse(SwitchParameterId parameterId, byte[] payloadBytes, out NumericSwitchParameter parameter)
        {
            parameter = null;
            
            // This method can be called directly as well as through SwitchParameterParser, so it
            // does its own null check.
            if (payloadBytes == null)
                return false;

            // Point parameters (SetPointX=4, SetPointY=5, ResetPointX=6, ResetPointY=7) are 8 characters
            // Other numeric parameters are 6 characters
            var expectedLength = IsPointParameter(parameterId) ? 8 : 6;
            // Length is checked before parsing, so a well-formed number of the wrong width fails:
            // "001500" is rejected for a point id.
            if (payloadBytes.Length != expectedLength)
                return false;

            // Convert bytes to string and parse
            var valueString = Encoding.ASCII.GetString(payloadBytes).Replace(',', '.');
            // NumberStyles.Integer allows surrounding whitespace and one leading sign but no
            // decimal separator. So "+0000042" parses to 42, while any payload containing '.' or
            // ',' returns false. InvariantCulture keeps the result independent of the machine's
            // locale.
            if (!long.TryParse(valueString, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var value))
                return false;

            // Beyond the fixed width, the value is not range-checked: up to 99999999 fits in 8
            // characters, up to 999999 in 6.
            parameter = new NumericSwitchParameter(parameterId, value);
            return true;
        }

        /// <summary>
        /// Checks if the parameter ID is a point parameter (set/reset points)
        /// </summary>
        /// <param name="id">The parameter ID to check</param>
        /// <returns>True if it's a point parameter</returns>
        private static bool IsPointParameter(SwitchParameterId id)
        {
            // Mirrors SwitchParameterMetadata.IsPointParameter and the ranges in
            // DefaultSwitchParameterMetadata. They must change together.
            return (byte)id >= 4 && (byte)id <= 7;
        }
    }

    /// <summary>
    /// Factory methods for creating typed parameter instances
    /// </summary>
    public static class SwitchParameterFactory
    {
        /// <summary>
        /// Creates a logic parameter
        /// </summary>
        /// <param name="logic">The logic setting</param>
        /// <returns>A new SwitchLogicParameter instance</returns>
        public static SwitchLogicParameter CreateLogic(SwitchLogic logic)
        {
            return new SwitchLogicParameter(logic);
        }

        /// <summary>
        /// Creates a mode parameter
        /// </summary>
        /// <param name="mode">The mode setting</param>
        /// <returns>A new SwitchModeParameter instance</returns>
        public static SwitchModeParameter CreateMode(SwitchMode mode)
        {
            return new SwitchModeParameter(mode);
        }

        /// <summary>
        /// Creates a hardware type parameter
        /// </summary>
        /// <param name="hardwareType">The hardware type setting</param>
        /// <returns>A new SwitchHardwareTypeParameter instance</returns>
        public static SwitchHardwareTypeParameter CreateHardwareType(SwitchHardwareType hardwareType)
        {
            return new SwitchHardwareTypeParameter(hardwareType);
        }

        /// <summary>
        /// Creates a setpoint X value parameter
        /// </summary>
        /// <param name="value">The X value</param>
        /// <returns>A new NumericSwitchParameter instance</returns>
        public static NumericSwitchParameter CreateSetPointX(long value)
        {
            // These factories take whole numbers only. Unlike SwitchParameterCommand, they have no
            // decimal places argument.
            return new NumericSwitchParameter(SwitchParameterId.SetPointXValue, value);
        }

        /// <summary>
        /// Creates a setpoint Y value parameter
        /// </summary>
        /// <param name="value">The Y value</param>
        /// <returns>A new NumericSwitchParameter instance</returns>
        public static NumericSwitchParameter CreateSetPointY(long value)
        {
            return new NumericSwitchParameter(SwitchParameterId.SetPointYValue, value);
        }

        /// <summary>
        /// Creates a reset point X value parameter
        /// </summary>
        /// <param name="value">The X value</param>
        /// <returns>A new NumericSwitchParameter instance</returns>
        public static NumericSwitchParameter CreateResetPointX(long value)
        {
            return new NumericSwitchParameter(SwitchParameterId.ResetPointXValue, value);
        }

        /// <summary>
        /// Creates a reset point Y value parameter
        /// </summary>
        /// <param name="value">the Y value</param>
        /// <returns>A new NumericSwitchParameter instance</returns>
        public static NumericSwitchParameter CreateResetPointY(long value)
        {
            return new NumericSwitchParameter(SwitchParameterId.ResetPointYValue, value);
        }

        /// <summary>
        /// Creates a hysteresis parameter
        /// </summary>
        /// <param name="value">The hysteresis value</param>
        /// <returns>A new NumericSwitchParameter instance</returns>
        public static NumericSwitchParameter CreateHysteresis(long value)
        {
            return new NumericSwitchParameter(SwitchParameterId.Hysteresis, value);
        }

        /// <summary>
        /// Creates a delay set point parameter
        /// </summary>
        /// <param name="value">The delay value in milliseconds</param>
        /// <returns>A new NumericSwitchParameter instance</returns>
        public static NumericSwitchParameter CreateDelaySetPoint(long value)
        {
            return new NumericSwitchParameter(SwitchParameterId.DelaySetPoint, value);
        }

        /// <summary>
        /// Creates a delay reset point parameter
        /// </summary>
        /// <param name="value">The delay value in milliseconds</param>
        /// <returns>A new NumericSwitchParameter instance</returns>
        public static NumericSwitchParameter CreateDelayResetPoint(long value)
        {
            return new NumericSwitchParameter(SwitchParameterId.DelayResetPoint, value);
        }

        /// <summary>
        /// Creates a minimum pulse width parameter
        /// </summary>
        /// <param name="value">The pulse width value in milliseconds</param>
        /// <returns>A new NumericSwitchParameter instance</returns>
        public static NumericSwitchParameter CreateMinimumPulseWidth(long value)
        {
            return new NumericSwitchParameter(SwitchParameterId.MinimumPulseWidth, value);
        }
    }

    /// <summary>
    /// Static metadata for switch parameter characteristics
    /// </summary>
    public static class SwitchParameterMetadata
    {
        /// <summary>
        /// Gets the expected response length in bytes for a parameter
        /// </summary>
        /// <param name="parameterId">The parameter ID</param>
        /// <returns>The expected length in bytes</returns>
        public static int GetResponseLength(SwitchParameterId parameterId)
        {
            // These lengths cover the payload alone. DefaultSwitchParameterMetadata returns the
            // same values plus 11. Id 0 and ids above 11 get 8.
            return GetResponseLength((byte)parameterId);
        }

        /// <summary>
        /// Gets the expected response length in bytes for a parameter ID byte
        /// </summary>
        /// <param name="parameterId">The parameter ID as byte</param>
        /// <returns>The expected length in bytes</returns>
        public static int GetResponseLength(byte parameterId)
        {
            // Point parameters (SetPointX=4, SetPointY=5, ResetPointX=6, ResetPointY=7)
            // use 8 ASCII characters
            if (parameterId >= 4 && parameterId <= 7)
            {
                // The three ranges are disjoint, so the order of the checks does not change the
                // result.
                return 8;
            }
            
            // Timing parameters (Hysteresis=8, DelaySetPoint=9, DelayResetPoint=10, MinPulseWidth=11)
            // use 6 ASCII characters
            if (parameterId >= 8 && parameterId <= 11)
            {
                return 6;
            }
            
            // Enum parameters (Logic=1, Mode=2, HardwareType=3) use 1 character
            if (parameterId >= 1 && parameterId <= 3)
            {
                return 1;
            }
            
            // Default to point parameter length
            return 8;
        }

        /// <summary>
        /// Checks if a parameter ID represents a point parameter (set/reset points)
        /// </summary>
        /// <param name="parameterId">The parameter ID to check</param>
        /// <returns>True if it's a point parameter</returns>
        public static bool IsPointParameter(byte parameterId)
        {
            // Must match NumericSwitchParameter.IsPointParameter and the
            // DefaultSwitchParameterMetadata ranges.
            return parameterId >= 4 && parameterId <= 7;
        }

        /// <summary>
        /// Checks if a parameter ID represents a timing parameter
        /// </summary>
        /// <param name="parameterId">The parameter ID to check</param>
        /// <returns>True if it's a timing parameter</returns>
        public static bool IsTimingParameter(byte parameterId)
        {
            return parameterId >= 8 && parameterId <= 11;
        }

        /// <summary>
        /// Checks if a parameter ID represents an enum parameter
        /// </summary>
        /// <param name="parameterId">The parameter ID to check</param>
        /// <returns>True if it's an enum parameter</returns>
        public static bool IsEnumParameter(byte parameterId)
        {
            return parameterId >= 1 && parameterId <= 3;
        }
    }
}
