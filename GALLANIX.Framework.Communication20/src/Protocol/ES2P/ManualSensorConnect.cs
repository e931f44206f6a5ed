using System;
using System.Diagnostics;
using System.Threading;
using GALLANIX.Framework.Communication20.Interface;
using GALLANIX.Framework.Communication20.TransportLayer.D2XX;

namespace GALLANIX.Framework.Communication20.Protocol.ES2P
{
    public class ManualSensorConnect
    {
        public SensorInterface SensorInterface { get; set; }
        public TransmissionType TransmissionType { get; private set; }
        public InterfaceVoltage InterfaceVoltage { get; private set; } = InterfaceVoltage.V5_0;

        public ManualSensorConnect(TransmissionType transmissionType, InterfaceVoltage interfaceVoltage)
        {
            TransmissionType = transmissionType;
            InterfaceVoltage = interfaceVoltage;
        }

        public (bool done, IES2PProtocolDifBase protocol) LCPB_Connect(string serialNo)
        {
            bool retVal = false;
            IES2PProtocolDifBase protocol = null;
            ES2PProtocol_LCPB lcpbProtocol = null;
            try
            {
                SensorInterface = new SensorInterface(serialNo);
                SensorInterface.PowerUp(TransmissionType, InterfaceVoltage);
                lcpbProtocol = new ES2PProtocol_LCPB(
                    new ES2PProtocolConnectionHandler(
                        transportLayer: new D2XXLayer(
                            ftdiCommunication: SensorInterface.FtdiConnection,
                            baudRate: 115200,
                            parity: FTParity.None,
                            dataBits: FTDataBits.Eight,
                            stopBits: FTStopBits.One
                        )
                        {
                            ConnectWithReset = true,
                        },
                        senderAddress: (byte)'M',
                        targetAddress: (byte)'S',
                        type: TransmissionType
                    )
                );
                if (!lcpbProtocol.Connect())
                {
                    // Connection failed
                    SensorInterface.PowerDown();
#if DEBUG        
                    Debug.WriteLine("LCPB: Connection failed!... Trying to switch to serial mode!");
#endif
                    Thread.Sleep(500);
                    SensorInterface.PowerUp(TransmissionType, InterfaceVoltage);


                    if (!lcpbProtocol.Connect(OutputType.Serial, 6000))
                    {
                        // Connection failed
                        throw new Exception("Connection failed");
                    }

                }

                protocol = lcpbProtocol;

                if (protocol != null)
                {
                    retVal = true;

                    using var cts = new CancellationTokenSource(5000);
                    while (!lcpbProtocol.GetSensorType_IT().IsSuccess)
                    {
                        Thread.Sleep(10);
                        if (cts.Token.IsCancellationRequested)
                        {
                            throw new Exception("Sensor not ready!");
                        }
                    }
                    Thread.Sleep(750);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Exception: {ex.Message}");
                lcpbProtocol?.Disconnect();
                SensorInterface?.Close();
                SensorInterface?.PowerDown();
                throw ex;
            }

            return (retVal, protocol);
        }

        public (bool done, IES2PProtocolDifBase protocol) XCRX_Connect(string serialNo)
        {
            bool retVal = false;
            IES2PProtocolDifBase protocol = null;
            try
            {
                SensorInterface = new SensorInterface(serialNo);
                SensorInterface.PowerUp(TransmissionType, InterfaceVoltage);
                protocol = new ES2PProtocol_XCRX(
                    transportLayer: new D2XXLayer(
                            ftdiCommunication: SensorInterface.FtdiConnection,
                            baudRate: 115200,
                            parity: FTParity.None,
                            dataBits: FTDataBits.Eight,
                            stopBits: FTStopBits.One
                        )
                        {
                            ConnectWithReset = true,
                        },
                        senderAddress: (byte)'M',
                        targetAddress: (byte)'S',
                        type: TransmissionType
                );
                if (!protocol.Connect())
                {
                    throw new Exception();
                }

                if (protocol != null)
                {
                    retVal = true;

                    using var cts = new CancellationTokenSource(5000);
                    while (!protocol.GetSensorType_IT().IsSuccess)
                    {
                        Thread.Sleep(10);
                        if (cts.Token.IsCancellationRequested)
                        {
                            throw new Exception("Sensor not ready!");
                        }
                    }


                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Exception: {ex.Message}");
                protocol?.Disconnect();
                SensorInterface?.Close();
                SensorInterface?.PowerDown();
                throw ex;
            }

            return (retVal, protocol);
        }

    }
}
