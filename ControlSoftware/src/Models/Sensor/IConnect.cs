/*
 * Base contract for a sensor connection: identity and transport metadata, connect by serial number
 * and async disconnect, polling and health-check switches, typed output reads and clearing of
 * measurement items. Two parameterless delegates define the events for finished polling and for a
 * lost connection.
 */
using ControlSoftware.Models.Helper;
using GALLANIX.Framework.Communication20.Interface;
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ControlSoftware.Models.Sensor;

public delegate void PollingFinished();
public delegate void ConnectionLost();

public interface IConnect
{
    string Name { get; }
    SensorTypeModel SensorType { get; }
    FirmwareProtocolVersion FirmwareProtocolVersion { get; }
    GALLANIX.Framework.Communication20.Protocol.ES2P.Models.Version HardwareVersion { get; }
    InterfaceVoltage InterfaceVoltage { get; }
    TransmissionType TransmissionType { get; }
    int PollingInterval { get; set; }
    int SensorNo { get; }
    bool IsConnected { get; }

    void Connect(string serialNumber);
    Task DisconnectAsync();

    Task<bool> EnablePollingAsync(bool start);

    event ConnectionLost ConnectionLostEvent;
    event PollingFinished PollingFinishedEvent;

    /// <summary>
    /// The constraint limits reads to IOutputValue types, so the caller chooses the returned output
    /// shape at compile time.
    /// </summary>
    Task<TValue> ReadOutputValueAsync<TValue>() where TValue : IOutputValue;

    Task ReloadSensorMetaDataAsync();
    Task<bool> EnableHealthCheckAsync(bool start);

    Task<List<string>> LoadSensorDataAsync();

    /// <summary>
    /// The mode argument is either Logging or Charting.
    /// </summary>
    void ClearMeasurementItems(SensorMeasurementItemServiceMode mode);


}
