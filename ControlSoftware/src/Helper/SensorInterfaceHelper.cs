/*
 * Lists the serial numbers of the FtdiCommunication ports that are not open, and picks the first
 * of them; it returns an empty string when none is free.
 */
using GALLANIX.Framework.Communication20.Interface;

namespace ControlSoftware.Helper
{
    public static class SensorInterfaceHelper
    {
        public static List<string> UpdatePorts()
        {
            return FtdiCommunication.GetPorts().Where(c => c.IsOpen == false).Select(c => c.SerialNumber).ToList();
        }

        public static string GetFirstClosedPort()
        {
            List<string> firstClosedPorts = UpdatePorts();
            if (firstClosedPorts.Count > 0)
                return firstClosedPorts[0];
            else return string.Empty;
        }
    }
}
