/*
 * Turns ES2P auto-detection into a connected sensor model. AutoDetect builds an ES2P detector for
 * the given serial number and runs detection. It then maps the returned protocol object to either
 * an LCPB or an XCRX model created in the connected state. Each model receives the detector's
 * interface voltage, transmission type and sensor interface, the caller's sensor number, and the
 * sensor type converted through SMH.FromGALLANIXSensorType. A null result or an unrecognised
 * protocol type ends in an exception rather than a null return.
 */
using System;

using ES2P = GALLANIX.Framework.Communication20.Protocol.ES2P;
using LCPBM = ControlSoftware.Models.LCPB;
using XCRXM = ControlSoftware.Models.XCRX;
using SMH = ControlSoftware.Models.Helper.SensorTypeModel;
using ControlSoftware.Models.Helper;

namespace ControlSoftware.Models.Sensor
{
    public class AutoSensorDetect
    {
        // Constructor
        public AutoSensorDetect() { }

        /// <summary>
        /// The disconnect flag is passed straight to the detector; the LCPB type is tested before
        /// the XCRX type, and the first match decides which model is built.
        /// </summary>
        public IConnect AutoDetect(int sensorNo, string serialNo, bool disconnect)
        {
            var detector = new ES2P.AutoSensorDetect(serialNo: serialNo);
            var es2pSensor = detector.AutoDetectAsync(disconnect);

            if (es2pSensor != null)
            {
                // LCPB sensor
                if (es2pSensor is ES2P.ES2PProtocol_LCPB lcpbSensor)
                    return LCPBM.LCPBBase.CreateIsConnected(SMH.FromGALLANIXSensorType(lcpbSensor.SensorType),
                                                                                  detector.InterfaceVoltage,
                                                                                  detector.TransmissionType,
                                                                                    sensorNo,
                                                                                  lcpbSensor,
                                                                                  detector.SensorInterface);
                // XCRX sensor
                if (es2pSensor is ES2P.ES2PProtocol_XCRX xcrxSensor)
                    return XCRXM.XCRX_Base.CreateIsConnected(SMH.FromGALLANIXSensorType(xcrxSensor.SensorType),
                                                                                   detector.InterfaceVoltage,
                                                                                   detector.TransmissionType,
                                                                                   sensorNo,
                                                                                   xcrxSensor,
                                                                                   detector.SensorInterface);

                // Reached when detection returned a protocol object that is neither of the two
                // handled types.
                throw new Exception("Sensor not found");
            }

            // Reached when detection returned null.
            throw new Exception("Sensor not found");
        }
    }
}
