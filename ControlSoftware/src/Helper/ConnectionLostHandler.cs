/*
 * Raises ConnectionLost at most once per instance: the flag is set before invoking, and this class
 * never clears it, so later calls are ignored.
 */
namespace ControlSoftware.Helper
{
    public class ConnectionLostHandler
    {
        public event EventHandler? ConnectionLost;
        private bool connectionLostEventRaised = false;
        internal void OnConnectionLost(object sender)
        {
            if (this.connectionLostEventRaised == true)
                return;

            this.connectionLostEventRaised = true;

            if (this.ConnectionLost is not null)
                this.ConnectionLost(sender, new EventArgs());
        }
    }
}
