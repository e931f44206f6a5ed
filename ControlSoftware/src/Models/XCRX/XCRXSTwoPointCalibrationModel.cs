/*
 * Holds a sensor's identity and version strings, a timestamp, and paired upper and lower
 * capacitive and resistance readings as one record. Every property is marked JsonRequired, so
 * Newtonsoft deserialization throws when any property is absent from the JSON.
 */
using System;
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using Newtonsoft.Json;

namespace ControlSoftware.Models.XCRX
{
    /// <summary>
    /// As a record, two instances compare equal when all their property values match.
    /// </summary>
    public record XCRXSTwoPointCalibrationModel
    {
        /// <summary>
        /// The empty-string and zero defaults apply only to instances built in code. Deserialized
        /// JSON must supply every value.
        /// </summary>
        [JsonRequired]
        public SensorType SensorType { get; set; }

        [JsonRequired]
        public string SensorName { get; set; } = string.Empty;

        [JsonRequired]
        public string ProtocolVersion { get; set; } = string.Empty;

        [JsonRequired]
        public string FirmwareVersion { get; set; } = string.Empty;

        [JsonRequired]
        public string HardwareVersion { get; set; } = string.Empty;

        [JsonRequired]
        public string InterfaceVoltage { get; set; } = string.Empty;

        [JsonRequired]
        public string TransmissionType { get; set; } = string.Empty;

        [JsonRequired]
        public DateTime Date { get; set; }

        [JsonRequired]
        public Int64 CapacitiveUpperValue { get; set; } = 0;

        [JsonRequired]
        public Int64 CapacitiveLowerValue { get; set; } = 0;

        [JsonRequired]
        public Int64 ResistanceUpperValue { get; set; } = 0;
        [JsonRequired]
        public Int64 ResistanceLowerValue { get; set; } = 0;
    }
}
