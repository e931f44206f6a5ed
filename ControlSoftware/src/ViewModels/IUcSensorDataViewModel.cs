/*
 * Each sensor value is held as a display string beside a Visibility for the view. Firmware,
 * hardware and protocol versions also carry a validity flag, while SensorType stays the typed
 * enum.
 */
using System.Windows;
using GALLANIX.Framework.Communication20.Protocol.ES2P;

namespace ControlSoftware.ViewModels;

/// <summary>
/// Interface for SensorDataViewModel.
/// Contains ViewModel sensor data.
/// </summary>
public interface IUcSensorDataViewModel
{
    string FirmwareVersion { get; set; }
    bool FirmwareVersionIsValid { get; set; }
    Visibility FirmwareVersionVisibility { get; set; }
    string HardwareVersion { get; set; }
    bool HardwareVersionIsValid { get; set; }
    Visibility HardwareVersionVisibility { get; set; }
    string InterfaceVoltage { get; set; }
    Visibility InterfaceVoltageVisibility { get; set; }
    string MeasurementMode { get; set; }
    Visibility MeasurementModeVisibility { get; set; }
    string ProtocolVersion { get; set; }
    bool ProtocolVersionIsValid { get; set; }
    Visibility ProtocolVersionVisibility { get; set; }
    string SensorName { get; set; }
    Visibility SensorNameVisibility { get; set; }
    SensorType SensorType { get; set; }
    string TransmissionType { get; set; }
    Visibility TransmissionTypeVisibility { get; set; }
    /// <summary>
    /// Pairs with MeasurementMode and MeasurementModeVisibility; IXCRX_Base exposes a property of
    /// the same name.
    /// </summary>
    bool HasMeasurementMode { get; set; }
}
