/*
 * Carries one LCPB output reading as two raw and compensated pairs, capaTEC2 and capaTEC4. The
 * four-argument constructor gives its first two arguments to capaTEC2 and its last two to
 * capaTEC4; the default constructor leaves all four at zero.
 */
namespace GALLANIX.Framework.Communication20.Protocol.ES2P.Models
{
    public class LCPB_OutputValue : IOutputValue
    {
        public LCPB_MeasurementValue capaTEC2 { get; }
        public LCPB_MeasurementValue capaTEC4 { get; }

        public LCPB_OutputValue()
        {
            capaTEC2 = new LCPB_MeasurementValue();
            capaTEC4 = new LCPB_MeasurementValue();
        }

        public LCPB_OutputValue(long raw2, long compensated2, long raw4, long compensated4)
        {
            capaTEC2 = new LCPB_MeasurementValue(raw2, compensated2);
            capaTEC4 = new LCPB_MeasurementValue(raw4, compensated4);
        }

        public override string ToString()
        {
            return $"CapaTEC2: {capaTEC2}; CapaTEC4: {capaTEC4}";
        }
    }
}
