/*
 * Shows and edits the gain, offset and temperature calibration values of the capaTEC2 and capaTEC4
 * channels for one sensor, for either its factory or its customer calibration. The constructor
 * that takes a sensor copies the matching data set from the sensor, loads constants for the sensor
 * type, and unlocks editing only when saving is allowed. ReloadCalibrationDataAsync has the sensor
 * reload its metadata and copies the same data set again. Save builds a new data object from the
 * six values, sends it to the sensor and then raises CalibrationDataChanged. The parameterless
 * constructor, used for JSON deserialization, gives read-only defaults with no sensor.
 */
using ControlSoftware.Models.Helper;
using ControlSoftware.Models.LCPB;
using DevExpress.Mvvm;
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;
using Newtonsoft.Json;
using System.Windows;

namespace ControlSoftware.ViewModels.LCPB;

public class LCPBCalibrationDataViewModel : ViewModelBase
{
    /// <summary>
    /// Null when the view model is built by the parameterless constructor, in which case reload and
    /// save skip the sensor.
    /// </summary>
    private readonly ILCPBBase _sensor;
    /// <summary>
    /// Decides which data set is copied from the sensor and which type is passed back on save;
    /// outside the sensor constructor it keeps the enum's default value.
    /// </summary>
    private CalibrationType calibrationType;

    /// <summary>
    /// Both services are resolved on each access, and the null-forgiving operator means a
    /// registered service is required.
    /// </summary>
    private IDispatcherService DispatcherService => GetService<IDispatcherService>()!;

    private IMessageBoxService MessageBoxService => GetService<IMessageBoxService>()!;

    /// <summary>
    /// The gain and temperature fields are shown only in dev mode, while the offset fields are
    /// always visible; see the constructor.
    /// </summary>
    [JsonProperty]
    public Visibility Gain2Visibility
    {
        get => GetValue<Visibility>();
        set => SetValue(value);
    }

    [JsonProperty]
    public Visibility Offset2Visibility
    {
        get => GetValue<Visibility>();
        set => SetValue(value);
    }

    [JsonProperty]
    public Visibility Temp2Visibility
    {
        get => GetValue<Visibility>();
        set => SetValue(value);
    }

    [JsonProperty]
    public Visibility Gain4Visibility
    {
        get => GetValue<Visibility>();
        set => SetValue(value);
    }

    [JsonProperty]
    public Visibility Offset4Visibility
    {
        get => GetValue<Visibility>();
        set => SetValue(value);
    }

    [JsonProperty]
    public Visibility Temp4Visibility
    {
        get => GetValue<Visibility>();
        set => SetValue(value);
    }

    /// <summary>
    /// The offsets are long while gains and temperatures are float, matching the argument types the
    /// Save command passes to LCPB_CalibrationData.
    /// </summary>
    [JsonProperty]
    public float capaTEC2Gain
    {
        get => GetValue<float>();
        set => SetValue(value);
    }

    [JsonProperty]
    public long capaTEC2Offset
    {
        get => GetValue<long>();
        set => SetValue(value);
    }

    [JsonProperty]
    public float capaTEC2Temperature
    {
        get => GetValue<float>();
        set => SetValue(value);
    }

    [JsonProperty]
    public float capaTEC4Gain
    {
        get => GetValue<float>();
        set => SetValue(value);
    }

    [JsonProperty]
    public long capaTEC4Offset
    {
        get => GetValue<long>();
        set => SetValue(value);
    }

    [JsonProperty]
    public float capaTEC4Temperature
    {
        get => GetValue<float>();
        set => SetValue(value);
    }

    /// <summary>
    /// IsReadOnly, SaveEnabled and BtnVisibility change together, and only the enableSave argument
    /// unlocks them.
    /// </summary>
    public bool IsReadOnly
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    public bool SaveEnabled
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    public Visibility BtnVisibility
    {
        get => GetValue<Visibility>();
        set => SetValue(value);
    }

    public LCPB_CalibrationConstants CalibrationConstants
    {
        get => GetValue<LCPB_CalibrationConstants>();
        set => SetValue(value);
    }

    /// <summary>
    /// Raised only after Save finishes without an exception, including when there is no sensor.
    /// </summary>
    public event EventHandler? CalibrationDataChanged;

    [JsonConstructor]
    public LCPBCalibrationDataViewModel()
    {
        IsReadOnly = true;
        SaveEnabled = false;
        BtnVisibility = Visibility.Hidden;

        Gain2Visibility = AppMode.IsDevMode ? Visibility.Visible : Visibility.Hidden;
        Offset2Visibility = Visibility.Visible;
        Temp2Visibility = AppMode.IsDevMode ? Visibility.Visible : Visibility.Hidden;

        Gain4Visibility = AppMode.IsDevMode ? Visibility.Visible : Visibility.Hidden;
        Offset4Visibility = Visibility.Visible;
        Temp4Visibility = AppMode.IsDevMode ? Visibility.Visible : Visibility.Hidden;

        // Placeholder constants, which the sensor constructor replaces with the ones for the
        // sensor type.
        CalibrationConstants = new LCPBCustom_FactoryCalibrationConstants();
    }

    public LCPBCalibrationDataViewModel(CalibrationType calibrationType, ILCPBBase sensor, bool enableSave)
        : this()
    {
        _sensor = sensor;
        this.calibrationType = calibrationType;

        // Only the branch that matches calibrationType can run; if that data set is null, the six
        // values keep their defaults of zero.
        if (_sensor.FactoryCalibrationData != null && (calibrationType == CalibrationType.Factory))
        {
            SetCalibrationData(_sensor.FactoryCalibrationData);
        }
        if (_sensor.CustomerCalibrationData != null && (calibrationType == CalibrationType.Customer))
        {
            SetCalibrationData(_sensor.CustomerCalibrationData);
        }
        var sensorType = sensor.SensorType;
        // Overwrites the placeholder set by the parameterless constructor.
        CalibrationConstants = LCPBConstants.GetCalibrationConstants(sensorType.SensorType, calibrationType);

        if (enableSave)
        {
            IsReadOnly = false;
            SaveEnabled = true;
            BtnVisibility = Visibility.Visible;
        }
        RaisePropertiesChanged(nameof(CalibrationConstants));
    }

    internal void SetCalibrationData(LCPB_CalibrationData calibrationData)
    {
        // Throws ArgumentNullException before any property is changed, so a null data set leaves
        // all six values as they were.
        ArgumentNullException.ThrowIfNull(calibrationData, nameof(calibrationData));
        capaTEC2Gain = calibrationData.capaTEC2.Gain;
        capaTEC2Offset = calibrationData.capaTEC2.Offset;
        capaTEC2Temperature = calibrationData.capaTEC2.Temperature;
        capaTEC4Gain = calibrationData.capaTEC4.Gain;
        capaTEC4Offset = calibrationData.capaTEC4.Offset;
        capaTEC4Temperature = calibrationData.capaTEC4.Temperature;
    }

    internal async Task ReloadCalibrationDataAsync()
    {
        // Without a sensor nothing is reloaded and no exception is thrown.
        if (_sensor != null)
        {
            await _sensor.ReloadSensorMetaDataAsync();
            // The values are copied only after the metadata reload completes, so they come from
            // the freshly read sensor data.
            if (calibrationType == CalibrationType.Factory)
            {
                if (_sensor.FactoryCalibrationData != null)
                    SetCalibrationData(_sensor.FactoryCalibrationData);
            }
            else if (calibrationType == CalibrationType.Customer)
            {
                if (_sensor.CustomerCalibrationData != null)
                    SetCalibrationData(_sensor.CustomerCalibrationData);
            }
            else
            {
                // Reached only for a type other than Factory or Customer, and only after the
                // reload has already run.
                throw new NotImplementedException();
            }
        }
    }

    /// <summary>
    /// A new AsyncCommand is created on every access of the property.
    /// </summary>
    public System.Windows.Input.ICommand Save =>
        new AsyncCommand(async () =>
        {
            try
            {
                if (_sensor != null)
                {
                    // The arguments are in the order gain, offset, temperature, first for capaTEC2
                    // and then for capaTEC4.
                    var calibrationData = new LCPB_CalibrationData(capaTEC2Gain, capaTEC2Offset,
                        capaTEC2Temperature, capaTEC4Gain, capaTEC4Offset, capaTEC4Temperature);

                    // Only Factory and Customer are sent; any other type throws, and the catch
                    // below shows that error.
                    if (calibrationType == CalibrationType.Factory)
                    {
                        await _sensor.SetCalibrationDataAsync(calibrationType, calibrationData);
                    }
                    else if (calibrationType == CalibrationType.Customer)
                    {
                        await _sensor.SetCalibrationDataAsync(calibrationType, calibrationData);
                    }
                    else
                    {
                        throw new NotImplementedException();
                    }
                }

                CalibrationDataChanged?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception e)
            {
                // Any failure, including one from the sensor write, is shown as an error box, and
                // the changed event is not raised.
                MessageBoxService.ShowMessage(e.Message ?? "", Properties.I18N.SensorVmMbCaptionError, MessageButton.OK,
                    MessageIcon.Error);
            }
        });
}
