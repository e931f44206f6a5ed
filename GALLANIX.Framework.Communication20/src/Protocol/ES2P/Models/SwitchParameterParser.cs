using System;
using System.Linq;

namespace GALLANIX.Framework.Communication20.Protocol.ES2P.Models
{
    /// <summary>
    /// Parser for switch parameter responses
    /// </summary>
    public static class SwitchParameterParser
    {
        /// <summary>
        /// Attempts to parse parameter response bytes into typed parameter
        /// </summary>
        /// <param name="parameterId">Parameter ID from response</param>
        /// <param name="payloadBytes">Parameter payload bytes (everything after ID)</param>
        /// <param name="parameter">Parsed parameter (null if unsuccessful)</param>
        /// <returns>True if parsing successful, false otherwise</returns>
        public static bool TryParse(SwitchParameterId parameterId, byte[] payloadBytes, out ISwitchParameterValue parameter)
        {
            // parameter stays null on every false return.
            parameter = null;
            
            // Null or empty payloads are rejected before any per-type parser runs.
            if (payloadBytes == null || payloadBytes.Length == 0)
                return false;

            // Try to parse enum parameters (Logic, Mode, HardwareType)
            if (TryParseEnumParameter(parameterId, payloadBytes, out var enumParam))
            {
                parameter = enumParam;
                return true;
            }

            // Try to parse numeric parameters (SetPoint, ResetPoint, timing)
            if (TryParseNumericParameter(parameterId, payloadBytes, out var numericParam))
            {
                parameter = numericParam;
                return true;
            }

            // Reached for id 0, for ids above 11, and for payloads whose length or content does
            // not match the id.
            return false;
        }

        /// <summary>
        /// Returns false for any id other than Logic, Mode and HardwareType, so TryParse falls
        /// through to the numeric parser. A failed enum parse also falls through, and the numeric
        /// range check then rejects it when the id is below 4.
        /// </summary>
        private static bool TryParseEnumParameter(SwitchParameterId parameterId, byte[] payloadBytes, out ISwitchParameterValue parameter)
        {
            parameter = null;
            
            switch (parameterId)
            {
                case SwitchParameterId.Logic:
                    if (SwitchLogicParameter.TryParse(payloadBytes, out var logicParam))
                    {
                        parameter = logicParam;
                        return true;
                    }
                    break;
                    
                case SwitchParameterId.Mode:
                    if (SwitchModeParameter.TryParse(payloadBytes, out var modeParam))
                    {
                        parameter = modeParam;
                        return true;
                    }
                    break;
                    
                case SwitchParameterId.HardwareType:
                    if (SwitchHardwareTypeParameter.TryParse(payloadBytes, out var hardwareParam))
                    {
                        parameter = hardwareParam;
                        return true;
                    }
                    break;
            }
            
            return false;
        }

        /// <summary>
        /// The range check keeps ids outside 4 to 11 away from NumericSwitchParameter.TryParse.
        /// That method would otherwise treat any non-point id as a 6-character timing value.
        /// </summary>
        private static bool TryParseNumericParameter(SwitchParameterId parameterId, byte[] payloadBytes, out ISwitchParameterValue parameter)
        {
            parameter = null;
            
            // Check if this is a numeric parameter ID (4-11)
            // Enum parameters are 1-3, point parameters are 4-7, timing parameters are 8-11
            if ((byte)parameterId < 4 || (byte)parameterId > 11)
                return false;

            if (NumericSwitchParameter.TryParse(parameterId, payloadBytes, out var numericParam))
            {
                parameter = numericParam;
                return true;
            }
            
            return false;
        }
    }
}
