/*
 * Groups the two LCPB calibration sets, capaTEC2 and capaTEC4, each a gain, offset and temperature
 * triple. The default constructor gives both all-zero values, while the six-argument constructor
 * fills set 2 from the first three arguments and set 4 from the last three. Equality compares both
 * sets by value through LCPB_CalibrationValue.Equals, and the hash combines their hashes, so equal
 * objects hash alike.
 */
using System;

namespace GALLANIX.Framework.Communication20.Protocol.ES2P.Models
{
    public class LCPB_CalibrationData : ICalibrationValue, IEquatable<LCPB_CalibrationData>
    {
        public LCPB_CalibrationValue capaTEC2 { get; }
        public LCPB_CalibrationValue capaTEC4 { get; }
        public LCPB_CalibrationData()
        {
            capaTEC2 = new LCPB_CalibrationValue();
            capaTEC4 = new LCPB_CalibrationValue();
        }

        public LCPB_CalibrationData(float gain2, long offset2, float temp2, float gain4, long offset4, float temp4)
        {

            capaTEC2 = new LCPB_CalibrationValue(gain2, offset2, temp2);
            capaTEC4 = new LCPB_CalibrationValue(gain4, offset4, temp4);
        }

        public override string ToString()
        {
            return $"capaTEC2: {capaTEC2}, capaTEC4: {capaTEC4}";
        }

        public override bool Equals(object obj)
        {
            return obj is LCPB_CalibrationData other && Equals(other);
        }

        public bool Equals(LCPB_CalibrationData other)
        {
            return other != null &&
                   capaTEC2.Equals(other.capaTEC2) &&
                   capaTEC4.Equals(other.capaTEC4);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(capaTEC2, capaTEC4);
        }
    }
}
