using System;

namespace GALLANIX.Framework.Communication20.Protocol.ES2P.Models
{
    /// <summary>
    /// Default metadata provider for switch parameters
    /// </summary>
    public class DefaultSwitchParameterMetadata : ISwitchParameterMetadata
    {
        /// <summary>
        /// Response length offset for parameter reading operations
        /// </summary>
        public const int responseLengthOffset = 11;

        /// <summary>
        /// Returns the payload length plus the 11-byte offset: 1+11=12 for enum ids, 8+11=19 for
        /// point ids, 6+11=17 for timing ids. Id 0 and ids above 11 fall through to 19.
        /// </summary>
        public int GetResponseLength(byte parameterId)
        {
            // Enum parameters (1-3): Logic, Mode, HardwareType (1 char plus offset)
            if (parameterId >= 1 && parameterId <= 3)
                return 12;

            // Point parameters (4-7): SetPointX, SetPointY, ResetPointX, ResetPointY (8 chars plus offset)
            if (parameterId >= 4 && parameterId <= 7)
                return 19;
            
            // Timing parameters (8-11): Hysteresis, DelaySetPoint, DelayResetPoint, MinimumPulseWidth (6 chars plus offset)
            if (parameterId >= 8 && parameterId <= responseLengthOffset)
                return 17;
            
            // Default to point parameter length
            return 19;
        }

        /// <summary>
        /// These ranges must stay in step with GetResponseLength. The timing upper bound reuses
        /// responseLengthOffset, whose value 11 is also the last timing id.
        /// </summary>
        public bool IsPointParameter(byte parameterId) => parameterId >= 4 && parameterId <= 7;
        public bool IsTimingParameter(byte parameterId) => parameterId >= 8 && parameterId <= responseLengthOffset;
        public bool IsEnumParameter(byte parameterId) => parameterId >= 1 && parameterId <= 3;
    }
}
