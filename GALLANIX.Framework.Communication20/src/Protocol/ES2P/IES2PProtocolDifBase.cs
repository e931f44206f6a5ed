/*
 * Adds sensor-specific ES2P commands to the base set: output type, PWM, measurement mode,
 * temperature, calibration datasets, output readings and switch parameters. Generic members let
 * the caller choose the model type a response becomes, bounded by marker interfaces or Enum. The
 * Connect overload also takes an output type and a delay to wait after setting it.
 */
using System;
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;

namespace GALLANIX.Framework.Communication20.Protocol.ES2P
{
    public interface IES2PProtocolDifBase: IES2PProtocolBase
    {
        SensorType SensorType { get; }

        bool Connect(OutputType outputType, int delayAfterSetOutputType);
        ES2PResult<OutputType> GetOutputType_IO();
        ES2PResult<PwmFrequency> GetPwmFrequency_IP();
        ES2PResult<TMeasurementMode> GetMeasurementMode_IM<TMeasurementMode>() where TMeasurementMode: Enum;
        ES2PResult<PwmThreshold> GetPwmThresholdValues_IB();
        ES2PResult<double> GetSensorTemperature_IC();
        ES2PResult<TValue> GetCustomerCalibrationDataset_IK<TValue>() where TValue : ICalibrationValue;
        ES2PResult<TValue> ReadOutputValue_RO<TValue>() where TValue : IOutputValue;
        ES2PResult<bool> EnableOutputStream_RE();
        ES2PResult<bool> DisableOutputStream_RE();
        ES2PResult<bool> SetOutputType_SO(OutputType outputType);
        ES2PResult<bool> ChangePwmFrequency_SP(PwmFrequency frequency);
        ES2PResult<bool> FactoryDefaultSettings_SI();
        ES2PResult<bool> SetMeasurementMode_SM<TMeasurementMode>(TMeasurementMode mode) where TMeasurementMode: Enum;
        ES2PResult<bool> SetPwmThreshold_SB(long lowerLimit, long upperLimit);
        ES2PResult<bool> SetCustomerCalibrationDataset_SK<TValue>(TValue value) where TValue : ICalibrationValue;
        ES2PResult<TValue> ReadFactoryCalibration_PR<TValue>() where TValue : ICalibrationValue;
        ES2PResult<bool> WriteFactoryCalibration_PW<TValue>(TValue value) where TValue : ICalibrationValue;

        /// <summary>
        /// Returns void and has no command suffix, unlike SetSensorType_PY, which returns an
        /// ES2PResult.
        /// </summary>
        void SetSensorType(SensorType sensorType);

        ES2PResult<bool> TriggerSwitchPoint_SU(TriggerSwitchPointCommand triggerSwitchPoint);
        /// <summary>
        /// The parameter value carries its own ParameterId and protocol string, so only the switch
        /// is passed separately.
        /// </summary>
        ES2PResult<bool> WriteSwitchParameter_SV(SwitchId switchId, ISwitchParameterValue parameterValue);
        /// <summary>
        /// The caller picks T to match the parameter being read; ISwitchParameterMetadata gives the
        /// response length and kind for each parameter ID.
        /// </summary>
        ES2PResult<T> ReadSwitchParameter_SW<T>(SwitchId switchId, SwitchParameterId parameterId) where T : ISwitchParameterValue;
        ES2PResult<bool> AutoRequestSwitchStatus_SX(bool enable);
        ES2PResult<bool> SetSensorType_PY(SensorType sensorType);
    }
}
