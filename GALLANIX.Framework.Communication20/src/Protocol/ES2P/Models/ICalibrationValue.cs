namespace GALLANIX.Framework.Communication20.Protocol.ES2P.Models
{
    /// <summary>
    /// Marker of the calibration datasets a sensor reads and writes (IK, SK, PR, PW)
    /// </summary>
    public interface ICalibrationValue
    {
    }
}
