/*
 * Read-only record of which of four resources (calibration paging, DAQ lists, stimulation and
 * programming) are marked protected; the values are fixed at construction.
 */
namespace GALLANIX.Framework.Communication20.Protocol.XCP
{
    public class ResourceProtectionMask
    {
        public bool CalibrationPagingProtected { get; }
        public bool DAQListProtected { get; }
        public bool STIMProtected { get; }
        public bool ProgrammingProtected { get; }

        /// <summary>
        /// With no arguments, every resource reads as unprotected.
        /// </summary>
        public ResourceProtectionMask()
        {
            this.CalibrationPagingProtected = false;
            this.DAQListProtected = false;
            this.STIMProtected = false;
            this.ProgrammingProtected = false;
        }

        /// <summary>
        /// Each flag is stored unchanged in its matching property.
        /// </summary>
        public ResourceProtectionMask(bool calibrationPagingProtected, bool daqListProtected, bool stimProtected, bool programmingProtected)
        {
            this.CalibrationPagingProtected = calibrationPagingProtected;
            this.DAQListProtected = daqListProtected;
            this.STIMProtected = stimProtected;
            this.ProgrammingProtected = programmingProtected;
        }
    }
}
