/*
 * Read-only record of four capability flags (calibration paging, DAQ lists, stimulation and
 * programming), set once by a constructor.
 */
namespace GALLANIX.Framework.Communication20.Protocol.XCP
{
    public class Resource
    {
        public bool CalibrationPaging { get; }
        public bool DAQListSupported { get; }
        public bool Stimulation { get; }
        public bool Programming { get; }

        /// <summary>
        /// The parameterless form reports every capability as false.
        /// </summary>
        public Resource()
        {
            this.CalibrationPaging = false;
            this.DAQListSupported = false;
            this.Stimulation = false;
            this.Programming = false;
        }

        /// <summary>
        /// Each argument is stored as given in its matching property.
        /// </summary>
        public Resource(bool calibrationPaging, bool daqListSupported, bool stimulation, bool programming)
        {
            this.CalibrationPaging = calibrationPaging;
            this.DAQListSupported = daqListSupported;
            this.Stimulation = stimulation;
            this.Programming = programming;
        }
    }
}
