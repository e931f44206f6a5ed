/*
 * Extends the generic sensor connection for XCRX devices. It adds health-check and polling
 * counters, the latest measurement item, separate logging and live-chart item buffers, and
 * measurement mode with a HasMeasurementMode flag. It also covers output type and averaging
 * control, plus switch parameter access.
 */
using ControlSoftware.Models.Helper;
using ControlSoftware.Models.Sensor;
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ControlSoftware.Models.XCRX;

public interface IXCRX_Base : IConnect
{
    int HealthCheckCounter { get; }
    int PollingCounter { get; }

    XCRXMeasurementItem SensorMeasurementItem { get; }

    XCRXSensorMeasurementItem ActualLoggingSensorMeasurementItem { get; }
    List<XCRXSensorMeasurementItem> AllLoggingSensorMeasurementItems { get; }
    XCRXSensorMeasurementItem ActualLiveChartSensorMeasurementItem { get; }
    List<XCRXSensorMeasurementItem> AllLiveChartSensorMeasurementItems { get; }

    MeasurementModeModel MeasurementMode { get; }
    bool HasMeasurementMode { get; }

    Task<bool> SetMeasurementModeAsync(MeasurementModeModel mode);
    Task<bool> SetOutputTypeAsync(OutputType outputType);

    void SetAvgWindowSize(int windowSize);
    void EnableAveraging(bool isEnabled);

    /// <summary>
    /// Switch parameters are read and written per SwitchId as lists of ISwitchParameterValue, and
    /// the write reports success as a bool.
    /// </summary>
    Task<List<ISwitchParameterValue>> ReadSwitchParametersAsync(SwitchId switchId);
    Task<bool> WriteSwitchParametersAsync(SwitchId switchId, List<ISwitchParameterValue> commands);
    Task AutoRequestSwitchStatusAsync(bool enable);
}
