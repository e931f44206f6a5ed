/*
 * Holds a QCRA sensor's identity, version strings, interface settings, hysteresis values and
 * latest readings as a record read from and written to JSON with Newtonsoft.Json. Because every
 * property is marked JsonRequired, deserializing JSON that omits any of them throws.
 */
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using Newtonsoft.Json;
using System;

namespace ControlSoftware.Models.XCRX
{
    public record QCRAModel
    {
        [JsonRequired]
        public SensorType SensorType { get; set; }
        [JsonRequired]
        public string SensorName { get; set; } = String.Empty;
        [JsonRequired]
        public string ProtocolVersion { get; set; } = String.Empty;
        [JsonRequired]
        public string FirmwareVersion { get; set; } = String.Empty;
        [JsonRequired]
        public string HardwareVersion { get; set; } = String.Empty;
        [JsonRequired]
        public string InterfaceVoltage { get; set; } = String.Empty;
        [JsonRequired]
        public string TransmissionType { get; set; } = String.Empty;
        /// <summary>
        /// Initial values such as DateTime.MinValue and the hysteresis defaults of 1000 only hold
        /// for instances built in code, since JSON input must supply every member.
        /// </summary>
        [JsonRequired]
        public DateTime Date { get; set; } = DateTime.MinValue;
        [JsonRequired]
        public long CapHysteresis { get; set; } = 1000;
        [JsonRequired]
        public long ResHysteresis { get; set; } = 1000;
        [JsonRequired]
        public long Capacitive { get; set; } = 0;
        [JsonRequired]
        public long Resistance { get; set; } = 0;
        [JsonRequired]
        public float Temperature { get; set; } = 0.0f;
    }
}
