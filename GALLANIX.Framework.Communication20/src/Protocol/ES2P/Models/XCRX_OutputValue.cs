/*
 * Holds one XCRX reading: capacitive, resistance and temperature values fixed at construction,
 * plus two switch states that only code in the same assembly can set.
 */
namespace GALLANIX.Framework.Communication20.Protocol.ES2P.Models
{
    /// <summary>
    /// Output value for the XCRX switch, which includes capacitive and resistance values
    /// </summary>
    public class XCRX_OutputValue : IOutputValue
    {
        public long Capacitive { get; }
        public long Resistance { get; }
        public float Temperature { get; }

        /// <summary>
        /// The constructor does not set these, so both stay false until internal code assigns them.
        /// </summary>
        public bool Switch_1_State { get; internal set; }
        public bool Switch_2_State { get; internal set; }

        public XCRX_OutputValue(long capacitive, long resistance, float temperature)
        {
            Capacitive = capacitive;
            Resistance = resistance;
            Temperature = temperature;
        }

        public override string ToString()
        {
            return $"Capacitive: {Capacitive}, Resistance: {Resistance}, Temperature: {Temperature}, Switch 1 State: {Switch_1_State}, Switch 2 State: {Switch_2_State}";
        }
    }
}
