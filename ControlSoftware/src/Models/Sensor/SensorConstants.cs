/*
 * Lower and upper bounds for the polling interval: 200 and 10000.
 */
namespace ControlSoftware.Models.Sensor
{
    public static class SensorConstants
    {
        public const int MaxPollingInterval = 10000;
        public const int MinPollingInterval = 200;
    }
}
