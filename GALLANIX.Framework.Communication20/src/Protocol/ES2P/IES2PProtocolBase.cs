/*
 * Commands shared by every ES2P device. Each query or setting carries its two-letter command code
 * as a name suffix and returns an ES2PResult wrapping the typed value. ConnectionHandler exposes
 * the sender that these calls go through.
 */
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;

namespace GALLANIX.Framework.Communication20.Protocol.ES2P
{
    public interface IES2PProtocolBase
    {
        IES2PProtocolConnectionHandler ConnectionHandler { get; }
        bool Connect();
        bool Disconnect();
        void ClearBuffers();
        ES2PResult<FirmwareProtocolVersion> GetFirmwareVersion_IV();
        ES2PResult<SensorType> GetSensorType_IT();
        ES2PResult<ErrorState> GetErrorState_IE();
        ES2PResult<Models.Version> GetHardwareVersion_IH();
        ES2PResult<int> GetI2CNodeAddress_IA();
        ES2PResult<SerialNoProdWeek> GetSNandProdWeek_IS();
        ES2PResult<bool> EnableChecksum_SC();
        ES2PResult<bool> DisableChecksum_SC();
        ES2PResult<bool> SetOutputStreamRepetitionFrequency_SF(ushort time);
        ES2PResult<bool> SetI2CNodeAddress_SA(int i2cAddress);
        /// <summary>
        /// The result is typed as object, so no specific value is carried back.
        /// </summary>
        ES2PResult<object> SwitchToBootLoaderState_PB();
        ES2PResult<bool> SetSerialNumber_PS(SerialNoProdWeek serialNoProdWeek);
        ES2PResult<string> ReadStmUid_PU();
    }
}
