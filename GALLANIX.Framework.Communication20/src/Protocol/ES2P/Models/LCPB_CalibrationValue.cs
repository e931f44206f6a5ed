/*
 * Holds one calibration triple of gain, offset and temperature with value equality. Equals
 * compares all three fields with ==, so the float fields must match exactly and a field holding
 * NaN makes the value unequal even to itself. The setters are public, so changing a field after
 * the object is used as a dictionary key or set entry changes its hash.
 */
using System;

namespace GALLANIX.Framework.Communication20.Protocol.ES2P.Models
{
    public class LCPB_CalibrationValue : IEquatable<LCPB_CalibrationValue>
    {
        public float Gain { get; set; }
        public long Offset { get; set; }
        public float Temperature { get; set; }
        public LCPB_CalibrationValue() : this(0, 0, 0) { }

        public LCPB_CalibrationValue(float gain, long offset, float temperature)
        {
            Gain = gain;
            Offset = offset;
            Temperature = temperature;
        }

        public override string ToString()
        {
            return $"Gain: {Gain}, Offset: {Offset}, Temperature: {Temperature}";
        }

        public override bool Equals(object obj)
        {
            return obj is LCPB_CalibrationValue other && Equals(other);
        }

        public bool Equals(LCPB_CalibrationValue other)
        {
            return other != null &&
                   Gain == other.Gain &&
                   Offset == other.Offset &&
                   Temperature == other.Temperature;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Gain, Offset, Temperature);
        }
    }
}
