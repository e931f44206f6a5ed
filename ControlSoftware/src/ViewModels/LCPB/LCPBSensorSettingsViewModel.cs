using OutputType = GALLANIX.Framework.Communication20.Protocol.ES2P.OutputType;
using System;
using System.Threading.Tasks;
using System.Windows;
using ControlSoftware.Models.Helper;
using ControlSoftware.Models.LCPB;
using ControlSoftware.Properties;
using ControlSoftware.ViewModels.Interfaces;
using DevExpress.Mvvm;
using GALLANIX.Framework.Communication20.Protocol.ES2P;

namespace ControlSoftware.ViewModels.LCPB;

/// <summary>
/// Sensor settings view model.
/// </summary>
public class LCPBSensorSettingsViewModel : ViewModelBase,
    ISensorSettingsSensorSettingBase
{
    #region Fields

    private readonly ILCPBBase _sensor;
    /// <summary>
    /// Looked up on every access, so the service must be registered by the time a message is shown.
    /// </summary>
    private IMessageBoxService MessageBoxService => this.GetService<IMessageBoxService>();
    #endregion

    #region Public Properties

    #region MeasurementMode

    #region MeasurementModeHasChanges

    /// <summary>
    /// Gets or sets a value indicating whether the MeasurementMode has been changed.
    /// </summary>
    /// <value>Return true if one of the property has been changed, otherwise false.</value>
    public bool MeasurementModeHasChanges { get; internal set; }

    #endregion

    #region MeasurementMode

    private MeasurementModeModel? measurementModeModelFallback;
    /// <summary>
    /// Gets or sets the value of <see cref="ILCPBBase.MeasurementMode"/>.
    /// </summary>
    public MeasurementMode MeasurementMode
    {
        get => GetValue<MeasurementMode>();
        set
        {
            // Stored first so the comparison below reads the new value. If there is no fallback,
            // any value counts as a change.
            SetValue(value);

            // DXBinding between ComboBoxEdit-SelectedItem and MeasurementModeModel.MeasurementMode failed
            // so we checks if the MeasurementModeModel.MeasurementMode is different to MeasurementMode
            // and create a MeasurementModeModel and stores it as MeasurementModeModelResult
            // which is requested by SaveSettings.
            if (MeasurementMode != measurementModeModelFallback?.MeasurementMode)
            {
                MeasurementModeModelResult = new MeasurementModeModel(MeasurementMode);
                MeasurementModeHasChanges = true;
                SetHasChanges();
            }
            else
            {
                MeasurementModeModelResult = null;
                MeasurementModeHasChanges = false;
                SetHasChanges();
            }

        }
    }

    #endregion

    #region MeasurementModes

    /// <summary>
    /// Gets the MeasurementModes for the combobox.
    /// </summary>
    public static MeasurementMode[] MeasurementModes =>
        MeasurementModeModel.MeasurementModeCollection_LCRX;

    #endregion

    /// <summary>
    /// Gets the contained <see cref="MeasurementModeModel"/>.
    /// </summary>
    public MeasurementModeModel? MeasurementModeModelResult { get; private set; }
    #endregion

    #region PwmLimit

    #region PwmLimitHasChanges

    /// <summary>
    /// Gets or sets a value indicating whether the PwmLimit has been changed.
    /// </summary>
    /// <value>Return true if one of the property has been changed, otherwise false.</value>
    public bool PwmLimitHasChanges
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    #endregion

    #region PwmLimit

    public LCPBPwmLimitViewModel PwmLimit
    {
        get => GetValue<LCPBPwmLimitViewModel>();
        set => SetValue(value);
    }
    #endregion

    #endregion

    #region OutputType

    #region OutputTypeHasChanges

    public bool OutputTypeHasChanges { get; internal set; }

    #endregion

    #region OutputType

    public UcOutputTypeViewModel OutputType
    {
        get => GetValue<UcOutputTypeViewModel>();
        set => SetValue(value);
    }

    #endregion

    #endregion

    #region HasChanges

    /// <summary>
    /// Gets or sets a value indicating whether the sensor settings models have changes.
    /// </summary>
    public bool HasChanges { get; internal set; }

    public event EventHandler? HasChangesChanged;

    public event EventHandler? SaveSettingsFinished;

    public event EventHandler<string>? OutputTypeChanged;

    #endregion

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="LCPBSensorSettingsViewModel"/> class for the designer.
    /// </summary>
    public LCPBSensorSettingsViewModel()
    {
        HasChanges = false;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LCPBSensorSettingsViewModel"/> class.
    /// </summary>
    /// <param name="sensor">The sensor.</param>
    public LCPBSensorSettingsViewModel(ILCPBBase sensor)
    {
        // The designer constructor leaves _sensor unset, so InitData and saving need this
        // constructor.
        ArgumentNullException.ThrowIfNull(sensor);
        _sensor = sensor;

        InitData();
    }

    #endregion

    #region Methods

    #region Public Methods
    #region InitData

    private void InitData()
    {
        // The fallback must be set before MeasurementMode, so the setter compares against the
        // sensor's current mode and reports no change.
        measurementModeModelFallback = new MeasurementModeModel(_sensor.MeasurementMode.MeasurementMode);
        MeasurementMode = _sensor.MeasurementMode.MeasurementMode;

        // Rebuilt from the sensor on every InitData, so undo and reload discard pending edits.
        PwmLimit = new LCPBPwmLimitViewModel(_sensor.PwmLimit, false);
        PwmLimit.PropertyChanged += (s, e) =>
        {
            // Only the child's HasChanges is forwarded. Other property changes do not affect the
            // aggregate.
            if (e.PropertyName == nameof(PwmLimit.HasChanges))
            {
                PwmLimitHasChanges = PwmLimit.HasChanges;
                SetHasChanges();
            }
        };

        OutputType = new UcOutputTypeViewModel() { SwitchVisibility = Visibility.Collapsed};
        OutputType.PropertyChanged += (s, e) =>
        {
            if (e.PropertyName == nameof(OutputType.HasChanges))
            {
                OutputTypeHasChanges = OutputType.HasChanges;
                SetHasChanges();
            }
        };

        // Reset after the setters and child view models are created, because the MeasurementMode
        // setter may already have raised the flag.
        MeasurementModeHasChanges = false;
        PwmLimitHasChanges = false;
        OutputTypeHasChanges = false;
        HasChanges = false;
        SetHasChanges();

        // These flags are plain auto-properties that do not notify, so bindings are refreshed here
        // explicitly.
        RaisePropertiesChanged(
            nameof(MeasurementModeHasChanges),
            nameof(PwmLimitHasChanges),
            nameof(OutputTypeHasChanges),
            nameof(OutputType),
            nameof(HasChanges)
        );
    }
    #endregion

    #region SetHasChanges

    /// <summary>
    /// Sets the value of <see cref="HasChanges"/> to true if at least
    /// one of the sensor settings has changed.
    /// </summary>
    private void SetHasChanges()
    {
        // True when any of the three groups has changed. HasChangesChanged fires on every call,
        // even when the value is unchanged.
        HasChanges = MeasurementModeHasChanges ||
                     PwmLimitHasChanges || OutputTypeHasChanges;

        // inform eventhandlers
        OnHasChangesChanged();

        RaisePropertiesChanged(nameof(HasChanges));
    }

    /// <summary>
    /// call registered event handler.
    /// </summary>
    private void OnHasChangesChanged()
    {
        HasChangesChanged?.Invoke(this, EventArgs.Empty);
    }

    #endregion

    private void OnSaveSettingsFinished()
    {
        SaveSettingsFinished?.Invoke(this, EventArgs.Empty);
    }

    public event EventHandler? ConnectionLost;

    private void OnConnectionLost(object sender)
    {
        ConnectionLost?.Invoke(sender, EventArgs.Empty);
    }
    #region UndoAll

    public void UndoAll()
    {
        // Nothing to undo. Otherwise every value is reloaded from the sensor.
        if (!HasChanges)
            return;
        InitData();
    }

    #endregion

    #region SaveSettings
    /// <summary>
    /// Saves the sensor settings based on the changes made in the sensor settings.
    /// </summary>
    public async Task SaveSettingsAsync()
    {
        if (HasChanges)
        {
            // first set measurement mode and PWM limits
            if (MeasurementModeHasChanges || PwmLimitHasChanges)
            {
                // The result is null when the selected mode equals the fallback.
                if (MeasurementModeHasChanges && MeasurementModeModelResult is not null)
                {
                    await _sensor.SetMeasurementModeAsync(MeasurementModeModelResult);
                }

                if (PwmLimitHasChanges)
                {
                    await _sensor.SetPwmLimitAsync(
                        new PwmLimitModel()
                        {
                            Lower = PwmLimit.Lower, Upper = PwmLimit.Upper
                        });
                }
            }

            // after set measurement mode and PWM limits
            // reload the sensor data
            if ((MeasurementModeHasChanges || PwmLimitHasChanges) &&
                !OutputTypeHasChanges)
            {
                // Runs only when the output type is unchanged. A changed output type raises
                // OutputTypeChanged instead, and local state is left as it is.
                await _sensor.ReloadSensorMetaDataAsync();
                InitData();
            }

            if (OutputTypeHasChanges)
            {

                try
                {
                    OutputType ot = OutputType.OutputType;

                    await _sensor.SetOutputTypeAsync(ot);
                    // the sensor needs time to restart
                    await Task.Delay(2000);
                    // Passes the enum name, not the value.
                    OutputTypeChanged?.Invoke(this, ot.ToString());
                }
                catch (Exception ex)
                {
                    try
                    {
                        // Disconnect errors are swallowed, so the message and ConnectionLost still
                        // follow.
                        await _sensor.DisconnectAsync();
                    }
                    catch
                    {
                        // ignored
                    }
                    MessageBoxService.ShowMessage(
                        I18N.SensorVmMbTextError + "\n" + ex.Message,
                        I18N.SensorVmMbCaptionError,
                        MessageButton.OK,
                        MessageIcon.Error);
                    OnConnectionLost(this);
                }
            }
        }
        // Raised when nothing changed and after a failed output type change. Exceptions from the
        // mode, limit or reload calls are not caught and skip it.
        OnSaveSettingsFinished();
    }
    #endregion

    public void ReloadData()
    {
        InitData();
    }
    #endregion

    #endregion
}
