/*
 * Holds a read-only raw and compensated measurement pair. The default constructor sets both to
 * zero, and ToString prints for example "Raw: 100; Compensated: 98".
 */
namespace GALLANIX.Framework.Communication20.Protocol.ES2P.Models
{
    public class LCPB_MeasurementValue
    {
        public long Raw { get; }
        public long Compensated { get; }

        public LCPB_MeasurementValue() : this(0, 0) { }

        public LCPB_MeasurementValue(long raw, long compensated)
        {
            Raw = raw;
            Compensated = compensated;
        }

        public override string ToString()
        {
            return string.Format("Raw: {0}; Compensated: {1}", Raw, Compensated);
        }
    }
}
