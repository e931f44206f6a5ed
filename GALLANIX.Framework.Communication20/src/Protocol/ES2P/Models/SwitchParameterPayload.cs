using System;
using System.Globalization;

namespace GALLANIX.Framework.Communication20.Protocol.ES2P.Models
{
    /// <summary>
    /// Base class for switch parameter payloads
    /// </summary>
    public abstract class SwitchParameterPayload
    {
        /// <summary>
        /// Gets the parameter ID byte value
        /// </summary>
        public abstract SwitchParameterId ParameterId { get; }

        /// <summary>
        /// Converts the payload to its protocol string representation
        /// </summary>
        /// <returns>The protocol string representation of the payload parameter</returns>
        public abstract string ToProtocolString();
    }

    /// <summary>
    /// Represents a logic parameter payload
    /// </summary>
    public class LogicPayload : SwitchParameterPayload
    {
        /// <summary>
        /// The switch logic type for this parameter
        /// </summary>
        public SwitchLogic Logic { get; set; }

        /// <summary>
        /// Initializes a new instance of the LogicPayload class
        /// </summary>
        /// <param name="logic">The switch logic type to use for this parameter</param>
        public LogicPayload(SwitchLogic logic = SwitchLogic.NO)
        {
            Logic = logic;
        }

        /// <summary>
        /// Gets the parameter ID for the logic parameter
        /// </summary>
        public override SwitchParameterId ParameterId => SwitchParameterId.Logic;

        /// <summary>
        /// Converts the logic parameter to its protocol string representation
        /// </summary>
        /// <returns>The hexadecimal string representation of the logic type</returns>
        public override string ToProtocolString()
        {
            // Sends the enum's byte value as two upper-case hex digits, e.g. a value of 10 gives
            // "0A".
            return ((byte)Logic).ToString("X2");
        }
    }

    /// <summary>
    /// Represents a mode parameter payload
    /// </summary>
    public class ModePayload : SwitchParameterPayload
    {
        /// <summary>
        /// The switch detection mode to use
        /// </summary>
        public SwitchMode Mode { get; set; }

        /// <summary>
        /// Initializes a new instance of the ModePayload class
        /// </summary>
        /// <param name="mode">The switch detection mode for the device</param>
        public ModePayload(SwitchMode mode = SwitchMode.Disabled)
        {
            Mode = mode;
        }

        /// <summary>
        /// Gets the parameter ID for the mode parameter
        /// </summary>
        public override SwitchParameterId ParameterId => SwitchParameterId.Mode;

        /// <summary>
        /// Converts the mode parameter to its protocol string representation
        /// </summary>
        /// <returns>The hexadecimal string representation of the mode</returns>
        public override string ToProtocolString()
        {
            // Same two-digit hex encoding as the logic payload.
            return ((byte)Mode).ToString("X2");
        }
    }

    /// <summary>
    /// Represents a hardware type parameter payload
    /// </summary>
    public class HardwareTypePayload : SwitchParameterPayload
    {
        /// <summary>
        /// The hardware type to use for this parameter
        /// </summary>
        public SwitchHardwareType HardwareType { get; set; }

        /// <summary>
        /// Initializes a new instance of the HardwareTypePayload class
        /// </summary>
        /// <param name="hardwareType">The hardware type for the device</param>
        public HardwareTypePayload(SwitchHardwareType hardwareType = SwitchHardwareType.NPN)
        {
            HardwareType = hardwareType;
        }

        /// <summary>
        /// Gets the parameter ID for the hardware type parameter
        /// </summary>
        public override SwitchParameterId ParameterId => SwitchParameterId.HardwareType;

        /// <summary>
        /// Converts the hardware type parameter to its protocol string representation
        /// </summary>
        /// <returns>The hexadecimal string representation of the hardware type</returns>
        public override string ToProtocolString()
        {
            // Same two-digit hex encoding as the logic payload.
            return ((byte)HardwareType).ToString("X2");
        }
    }

    /// <summary>
    /// Represents a numeric parameter payload (X, Y, Hysteresis, Delay, Minimum Pulse Width)
    /// </summary>
    public class NumericPayload : SwitchParameterPayload
    {
        /// <summary>
        /// Fixed at construction to one of the eight numeric IDs accepted below.
        /// </summary>
        private readonly SwitchParameterId _parameterId;

        /// <summary>
        /// The numeric value of the parameter
        /// </summary>
        public float Value { get; set; }

        /// <summary>
        /// Number of decimal places to use for formatting
        /// </summary>
        public int DecimalPlaces { get; set; }

        /// <summary>
        /// Initializes a new instance of the NumericPayload class
        /// </summary>
        /// <param name="parameterId">The specific numeric parameter ID</param>
        /// <param name="value">The numeric value of the parameter</param>
        /// <param name="decimalPlaces">The number of decimal places to use for formatting (default: 2)</param>
        public NumericPayload(SwitchParameterId parameterId, float value, int decimalPlaces = 2)
        {
            // Only these eight numeric IDs are accepted, and any other ID throws. A numeric
            // payload therefore never carries the logic, mode or hardware type ID.
            if (parameterId != SwitchParameterId.SetPointXValue &&
                parameterId != SwitchParameterId.SetPointYValue &&
                parameterId != SwitchParameterId.ResetPointXValue &&
                parameterId != SwitchParameterId.ResetPointYValue &&
                parameterId != SwitchParameterId.Hysteresis &&
                parameterId != SwitchParameterId.DelaySetPoint &&
                parameterId != SwitchParameterId.DelayResetPoint &&
                parameterId != SwitchParameterId.MinimumPulseWidth)
            {
                throw new ArgumentException($"Parameter ID {parameterId} is not supported for NumericPayload.", nameof(parameterId));
            }
            _parameterId = parameterId;
            Value = value;
            // Negative counts are clamped to zero at construction, giving whole-number output.
            DecimalPlaces = Math.Max(0, decimalPlaces); // Ensure non-negative
        }

        /// <summary>
        /// Gets the parameter ID for this numeric parameter
        /// </summary>
        public override SwitchParameterId ParameterId => _parameterId;

        /// <summary>
        /// Converts the numeric parameter to its protocol string representation
        /// </summary>
        /// <returns>The string representation with decimal formatting</returns>
        public override string ToProtocolString()
        {
            // Format with specified decimal places
            if (DecimalPlaces <= 0)
            {
                // The property can still be set negative after construction, and this branch
                // treats that as zero so no negative precision reaches the format string.
                return Value.ToString("F0", CultureInfo.InvariantCulture);
            }
            // Invariant culture keeps the dot as decimal separator regardless of the machine
            // locale, e.g. 1.5 with 2 places gives "1.50".
            return Value.ToString($"F{DecimalPlaces}", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Represents a raw parameter payload with unformatted value
    /// </summary>
    public class RawPayload : SwitchParameterPayload
    {
        /// <summary>
        /// Any parameter ID is accepted here, unlike the numeric payload.
        /// </summary>
        private readonly SwitchParameterId _parameterId;

        /// <summary>
        /// The raw string value to send without any protocol formatting
        /// </summary>
        public string RawValue { get; set; }

        /// <summary>
        /// Initializes a new instance of the RawPayload class
        /// </summary>
        /// <param name="parameterId">The parameter ID for the raw value</param>
        /// <param name="rawValue">The raw string value to send</param>
        public RawPayload(SwitchParameterId parameterId, string rawValue)
        {
            _parameterId = parameterId;
            // Null is rejected, but any other string is stored and later sent unchanged.
            RawValue = rawValue ?? throw new ArgumentNullException(nameof(rawValue));
        }

        /// <summary>
        /// Gets the parameter ID for raw commands
        /// </summary>
        public override SwitchParameterId ParameterId => _parameterId;

        /// <summary>
        /// Returns the raw value without any protocol formatting
        /// </summary>
        /// <returns>The raw value string unchanged</returns>
        public override string ToProtocolString()
        {
            // No validation or escaping is done, so the caller must supply the exact protocol
            // text.
            return RawValue;
        }
    }
}
