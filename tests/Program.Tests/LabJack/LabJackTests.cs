/*
 * Checks the LabJack wrapper with no device attached: listing finds nothing, and connecting to a
 * T4 throws LabJackInterfaceException, quoting the device name, and leaves it disconnected.
 */
using gallanix.tools.devices.labjack;

namespace Program.Tests.LabJack
{
    public class LabJackTests
    {
        [Fact]
        public void WithoutDevice_ListIsEmpty_AndConnectGivesTheWrappersError()
        {
            using var labJack = new LabJackInterface();

            Assert.Empty(LabJackInterface.ListAll());
            var error = Assert.Throws<LabJackInterfaceException>(() => labJack.Connect(LabJackInterface.DeviceName.T4, LabJackInterface.ConnectionType.USB, "ANY"));
            Assert.Contains("\"T4\"", error.Message);
            Assert.False(labJack.IsConnected());
        }
    }
}
