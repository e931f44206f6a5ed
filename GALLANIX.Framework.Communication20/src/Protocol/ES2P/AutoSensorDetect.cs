/*
 * Detects which sensor is attached to an FTDI-based sensor interface and returns a protocol object
 * for it. AutoDetectAsync powers the interface up and opens a D2XX transport at 115200 baud, 8
 * data bits, no parity and one stop bit. It passes that transport first to
 * UniversalSensorAutoDetect, then to SpecialLCPBAutoDetectAsync, and if neither finds a supported
 * type it repeats the LCPB attempt in one-wire mode. Each helper builds its own connection handler
 * on the shared transport; it returns null for an unsupported type but throws when the sensor does
 * not connect. TransmissionType and InterfaceVoltage record the settings last applied.
 */
using System;
using GALLANIX.Framework.Communication20.Interface;

namespace GALLANIX.Framework.Communication20.Protocol.ES2P
{
    public class AutoSensorDetect
    {
        /// <summary>
        /// Set only by the serial-number constructor; AutoDetectAsync calls it directly, so it must
        /// be non-null there.
        /// </summary>
        public SensorInterface SensorInterface { get; private set; }
        /// <summary>
        /// Last wiring mode tried by AutoDetectAsync: TwoWire during the first step, OneWire once
        /// the second step has been reached.
        /// </summary>
        public TransmissionType TransmissionType { get; private set; }
        public InterfaceVoltage InterfaceVoltage { get; private set; } = InterfaceVoltage.V5_0;

        /// <summary>
        /// Leaves SensorInterface null, so a later AutoDetectAsync on this instance throws at the
        /// power-up call.
        /// </summary>
        public AutoSensorDetect()
        {
        }

        public AutoSensorDetect(string serialNo) : this()
        {
            SensorInterface = new SensorInterface(serialNo);
        }

        /// <summary>
        /// Connects with the generic ES2PProtocolBase using the default addresses and asks for the
        /// sensor type. It then hands the same connection handler to the protocol class that
        /// matches that type. It returns null for an unrecognised type and throws if Connect fails,
        /// which ends the whole detection in AutoDetectAsync before any LCPB attempt.
        /// </summary>
        private static IES2PProtocolDifBase UniversalSensorAutoDetect(TransportLayer.ITransportLayer transportLayer, TransmissionType transmissionType)
        {
            IES2PProtocolConnectionHandler connHandler = new ES2PProtocolConnectionHandler(transportLayer, ConnectionDefaults.SenderAddress, ConnectionDefaults.TargetAddress, transmissionType);
            IES2PProtocolBase universalProtocol = new ES2PProtocolBase(connHandler, null);

            // Connect to sensor
            bool connected = universalProtocol.Connect();
            if (!connected)
            {
                throw new Exception("Sensor not ready!");
            }

            // Request sensor type with universal protocol
            SensorType sensorType = SensorType.NA;

            bool connect_IT = true;
            int count = 0;
            // Up to three queries are made: count goes 0, 1, 2, and a third NA answer ends the
            // loop with NA, which the switch below maps to null.
            while (connect_IT)
            {
                sensorType = universalProtocol.GetSensorType_IT().Result;

                if (count == 2 || sensorType != SensorType.NA)
                {
                    connect_IT = false;
                    break;
                }
                count++;
            }

            // Clears leftover bytes before the type-specific protocol takes over this connection
            // handler.
            connHandler.ClearBuffers();

            // Return dependend protocol instance and set sensor type
            switch (sensorType)
            {
                case SensorType.CapFill96:
                case SensorType.CapFill25:
                case SensorType.Custom:
                    // Only the LCPB group pauses for 750 ms before the handler is reused; the
                    // other group is returned at once.
                    System.Threading.Thread.Sleep(750);
                    IES2PProtocolDifBase lcpbProtocol = new ES2PProtocol_LCPB(connHandler);
                    lcpbProtocol.SetSensorType(sensorType);
                    return lcpbProtocol;

                case SensorType.LCRX:
                case SensorType.QCRX:
                case SensorType.QCRA:
                    IES2PProtocolDifBase xcrxProtocol = new ES2PProtocol_XCRX(connHandler);
                    xcrxProtocol.SetSensorType(sensorType);
                    return xcrxProtocol;

                default:
                    // Unknown sensor
                    return null;
            }
        }

        /// <summary>
        /// Tries the LCPB protocol directly, with fixed sender and target address values instead of
        /// ConnectionDefaults, and accepts only the three LCPB sensor types. It throws if Connect
        /// fails.
        /// </summary>
        private static IES2PProtocolDifBase SpecialLCPBAutoDetectAsync(TransportLayer.ITransportLayer transportLayer, TransmissionType transmissionType)
        {
            IES2PProtocolConnectionHandler connHandler = new ES2PProtocolConnectionHandler(transportLayer, 00, 83, transmissionType);
            IES2PProtocolDifBase lcpbProtocol = new ES2PProtocol_LCPB(connHandler);

            // Connect to sensor
            bool connected = lcpbProtocol.Connect(OutputType.Serial, 10000);
            if (!connected)
            {
                throw new Exception("Sensor not ready!");
            }

            // Request sensor type with universal protocol
            SensorType sensorType = lcpbProtocol.GetSensorType_IT().Result;

            // Return dependend protocol instance and set sensor type
            switch (sensorType)
            {
                case SensorType.CapFill96:
                case SensorType.CapFill25:
                case SensorType.Custom:
                    lcpbProtocol.SetSensorType(sensorType);
                    return lcpbProtocol;

                default:
                    // Unknown sensor
                    return null;
            }
        }

        /// <summary>
        /// Steps through two-wire universal detection, then two-wire LCPB detection, then one-wire
        /// LCPB detection, all at V5_0, and returns the first non-null protocol or null. With
        /// disconnect true, the finally block closes and powers down the interface even when a
        /// protocol is returned.
        /// </summary>
        public IES2PProtocolDifBase AutoDetectAsync(bool disconnect)
        {
            // First step
            TransmissionType = TransmissionType.TwoWire;
            InterfaceVoltage = InterfaceVoltage.V5_0;
            IES2PProtocolDifBase result = null;

            try
            {
                // Powerup sensor
                SensorInterface.PowerUp(TransmissionType, InterfaceVoltage);

                // Get connection
                var transportLayer = new TransportLayer.D2XX.D2XXLayer(SensorInterface.FtdiConnection, 115200, TransportLayer.D2XX.FTParity.None, TransportLayer.D2XX.FTDataBits.Eight, TransportLayer.D2XX.FTStopBits.One)
                {
                    ConnectWithReset = true
                };

                // Universal sensor auto detect
                result = UniversalSensorAutoDetect(transportLayer, TransmissionType);
                if (result != null)
                {
                    return result;
                }

                // Special sensor auto detect
                result = SpecialLCPBAutoDetectAsync(transportLayer, TransmissionType);
                if (result != null)
                {
                    return result;
                }

                // Second step for the sensors which be used in the two wire mode.
                SensorInterface.PowerDown();
                // The one-wire attempt reuses the same transport layer object created for the
                // two-wire steps.
                TransmissionType = TransmissionType.OneWire;
                SensorInterface.PowerUp(TransmissionType, InterfaceVoltage);

                // Special sensor auto detect
                result = SpecialLCPBAutoDetectAsync(transportLayer, TransmissionType);
                if (result != null)
                {
                    return result;
                }
            }
            catch
            {
                // On any failure the interface is closed and powered down before the exception
                // propagates; finally repeats this when disconnect is true.
                SensorInterface?.Close();
                SensorInterface?.PowerDown();
                throw;
            }
            finally
            {
                if (disconnect)
                {
                    SensorInterface?.Close();
                    SensorInterface?.PowerDown();
                }
            }

            // Don't detect a supported sensor
            return result;

        }
    }
}
