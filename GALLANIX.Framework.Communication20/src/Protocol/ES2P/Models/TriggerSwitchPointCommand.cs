using System;

namespace GALLANIX.Framework.Communication20.Protocol.ES2P.Models
{
    /// <summary>
    /// Represents a command to trigger a switch point (SU command).
    /// This command instructs the device to artificially activate the specified switch point.
    /// Format: SU[Trigger Type][Address]
    /// </summary>
    public class TriggerSwitchPointCommand
    {
        /// <summary>
        /// The device address to trigger the switch point for
        /// </summary>
        public SwitchId SwitchId { get; set; }
        
        /// <summary>
        /// The type of switch point to trigger (Set or Reset)
        /// </summary>
        public TriggerType TriggerType { get; set; }

        /// <summary>
        /// Initializes a new instance of the TriggerSwitchPointCommand class.
        /// </summary>
        /// <param name="switchId">The device address to trigger.</param>
        /// <param name="triggerType">The type of switch point to trigger (SetPoint or ResetPoint).</param>
        public TriggerSwitchPointCommand(SwitchId switchId, TriggerType triggerType)
        {
            // Neither value is validated. ToCommandString writes the trigger type before the
            // address, the reverse of the SV order. Both are single characters whose code is the
            // byte value, so the frame is always 4 characters.
            SwitchId = switchId;
            TriggerType = triggerType;
        }

        /// <summary>
        /// Factory method to create a set point trigger command.
        /// </summary>
        /// <param name="switchId">The device address to trigger.</param>
        /// <returns>A new TriggerSwitchPointCommand instance for set point.</returns>
        public static TriggerSwitchPointCommand CreateSetPoint(SwitchId switchId)
        {
            // The set and reset factories differ only in the trigger type character.
            return new TriggerSwitchPointCommand(switchId, TriggerType.SetPoint);
        }

        /// <summary>
        /// Factory method to create a reset point trigger command.
        /// </summary>
        /// <param name="switchId">The device address to trigger.</param>
        /// <returns>A new TriggerSwitchPointCommand instance for reset point.</returns>
        public static TriggerSwitchPointCommand CreateResetPoint(SwitchId switchId)
        {
            return new TriggerSwitchPointCommand(switchId, TriggerType.ResetPoint);
        }

        /// <summary>
        /// Converts the command to its protocol string representation.
        /// </summary>
        /// <returns>The command string in ES2P format: SU[Trigger Type][Switch ID].</returns>
        public string ToCommandString()
        {
            // Format: SU[Trigger Type][Address]
            return $"SU{(char)(byte)TriggerType}{(char)(byte)SwitchId}";
        }
    }
}
