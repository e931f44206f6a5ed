/*
 * Read-only set of programming parameters: three mode flags and four byte-sized limits, each fixed
 * once by a constructor.
 */
namespace GALLANIX.Framework.Communication20.Protocol.XCP
{
    public class ProgramStartInfo
    {
        public bool MasterBlockMode { get; }
        public bool InterleavedMode { get; }
        public bool SlaveBlockMode { get; }
        public byte MaxCtoPgm { get; }
        public byte MaxBsPgm { get; }
        public byte MinStPgm { get; }
        public byte QueueSizePgm { get; }

        /// <summary>
        /// Every flag starts false and every limit at zero, so an unfilled instance reports all
        /// modes off and all limits as 0.
        /// </summary>
        public ProgramStartInfo()
        {
            this.MasterBlockMode = false;
            this.InterleavedMode = false;
            this.SlaveBlockMode = false;
            this.MaxCtoPgm = 0;
            this.MaxBsPgm = 0;
            this.MinStPgm = 0;
            this.QueueSizePgm = 0;
        }

        /// <summary>
        /// Arguments are stored unchanged with no range check; each byte limit can hold 0 to 255.
        /// </summary>
        public ProgramStartInfo(bool masterBlockMode, bool interleavedMode, bool slaveBlockMode, byte maxCtoPgm, byte maxBsPgm, byte minStPgm, byte queueSizePgm)
        {
            MasterBlockMode = masterBlockMode;
            InterleavedMode = interleavedMode;
            SlaveBlockMode = slaveBlockMode;
            MaxCtoPgm = maxCtoPgm;
            MaxBsPgm = maxBsPgm;
            MinStPgm = minStPgm;
            QueueSizePgm = queueSizePgm;
        }
    }
}
