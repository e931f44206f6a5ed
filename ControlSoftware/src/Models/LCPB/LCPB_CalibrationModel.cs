/*
 * Holds one set of calibration values for two channels, marked by the suffixes 2 and 4, together
 * with a delay, a repetition count and per-channel target values. Every property is marked
 * JsonRequired, so Newtonsoft deserialization fails when any of the ten values is missing from the
 * JSON. CreateDefault seeds all ten values from a constants object.
 * SensorCalibrationDataToCalibrationModel then overwrites only the gain, offset and temperature of
 * each channel with values read from the device.
 */
using System.Linq;
using Newtonsoft.Json;
using static ControlSoftware.Models.XCRX.XCRXConstants;

namespace ControlSoftware.Models.LCPB
{
    // A class to store calibration data from a constant file
    public class LCPB_CalibrationModel
    {
        [JsonRequired]
        public int Delay { get; set; }
        [JsonRequired]
        public int Repetitions { get; set; }
        [JsonRequired]
        public float Gain2 { get; set; }
        [JsonRequired]
        public long Offset2 { get; set; }
        [JsonRequired]
        public float Gain4 { get; set; }
        [JsonRequired]
        public long Offset4 { get; set; }
        [JsonRequired]
        public int TargetValueCT2 { get; set; }
        [JsonRequired]
        public int TargetValueCT4 { get; set; }
        [JsonRequired]
        public float Temp2 { get; set; }
        [JsonRequired]
        public float Temp4 { get; set; }

        /// <summary>
        /// Private, so code outside the class cannot construct an instance directly; CreateDefault
        /// is the shown way to obtain one.
        /// </summary>
        private LCPB_CalibrationModel() { }

        // a method to create a default model
        public static LCPB_CalibrationModel CreateDefault(LCPB_CalibrationConstants calibrationConstants)
        {
            // Copies all ten values one to one from the constants object, so the new model starts
            // as an exact copy of the constant file's values.
            var lcpb_CalibrationModel = new LCPB_CalibrationModel() 
            {
                Delay = calibrationConstants.Delay,
                Repetitions = calibrationConstants.Repetitions,
                Gain2 = calibrationConstants.Gain2,
                Offset2 = calibrationConstants.Offset2,
                Gain4 = calibrationConstants.Gain4,
                Offset4 = calibrationConstants.Offset4,
                TargetValueCT2 = calibrationConstants.TargetValueCT2,
                TargetValueCT4 = calibrationConstants.TargetValueCT4,
                Temp2 = calibrationConstants.Temp2,
                Temp4 = calibrationConstants.Temp4
            };

            return lcpb_CalibrationModel;
        }

        // a method to convert to model from device
        public void SensorCalibrationDataToCalibrationModel(GALLANIX.Framework.Communication20.Protocol.ES2P.Models.LCPB_CalibrationData calibrationData)
        {
            // capaTEC2 feeds the fields ending in 2 and capaTEC4 feeds those ending in 4; Delay,
            // Repetitions and both TargetValue fields keep whatever they held before.
            Offset2 = calibrationData.capaTEC2.Offset;
            Gain2 = calibrationData.capaTEC2.Gain;
            Temp2 = calibrationData.capaTEC2.Temperature;

            Offset4 = calibrationData.capaTEC4.Offset;
            Gain4 = calibrationData.capaTEC4.Gain;
            Temp4 = calibrationData.capaTEC4.Temperature;
        }
        
    }
}
