namespace GALLANIX.Framework.Communication20.Protocol.XCP
{
    /// <summary>
    /// StopAll is zero, so an unset value selects it.
    /// </summary>
    public enum DaqStartStopSyncMode
    {
        StopAll = 0x00,      // stop all selected DAQ lists
        StartSelected = 0x01,// start selected DAQ lists
        StopSelected = 0x02, // stop selected DAQ lists
    }
}
