/*
 * Holds an immutable lower and upper PWM threshold pair; the constructor stores both exactly as
 * given.
 */
namespace GALLANIX.Framework.Communication20.Protocol.ES2P.Models
{
    public class PwmThreshold
    {
        public long Lower { get; }
        public long Upper { get; }

        public PwmThreshold(long lower, long upper)
        {
            Lower = lower;
            Upper = upper;
        }

        public override string ToString()
        {
            return string.Format("Lower: {0}; Upper: {1}", Lower, Upper);
        }
    }
}
