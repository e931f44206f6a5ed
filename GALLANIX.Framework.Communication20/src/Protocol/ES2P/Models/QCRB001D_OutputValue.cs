/*
 * Holds one immutable QCRB001D reading of capacitive, resistance and temperature values, all
 * stored as whole numbers; ToString prints them in that order, comma separated.
 */
namespace GALLANIX.Framework.Communication20.Protocol.ES2P.Models
{
    public class QCRB001D_OutputValue : IOutputValue
    {
        public long Capacitive { get; }
        public long Resistance { get; }
        public long Temperature { get; }

        public QCRB001D_OutputValue(long capacitive, long resistance, long temperature)
        {
            Capacitive = capacitive;
            Resistance = resistance;
            Temperature = temperature;
        }

        public override string ToString()
        {
            return $"Capacitive: {Capacitive}, Resistance: {Resistance}, Temperature: {Temperature}";
        }
    }
}
