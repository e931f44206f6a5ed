namespace GALLANIX.Framework.Communication20.Protocol.ES2P.Models
{
    // Trigger T = Trigger/Set S = SetPoint R = ResetPoint
    public enum TriggerType : byte
    {
        /// <summary>
        /// SetPoint Byte value 83
        /// </summary>
        SetPoint = 83,
        /// <summary>
        /// ResetPoint Byte value 82
        /// </summary>
        ResetPoint = 82
    }
}
