/*
 * Holds pending edits to an XCRX sensor's measurement mode and output type, and tracks whether
 * each differs from the sensor's current state. InitData reads the sensor's mode as a fallback,
 * builds a fresh output-type sub-view-model and clears all flags. The MeasurementMode setter and
 * the sub-view-model's HasChanges notification both feed SetHasChanges, which combines the two
 * flags and raises HasChangesChanged. SaveSettingsAsync writes the mode and reloads the sensor
 * metadata, or sends the output type. If the output write fails, it disconnects and raises
 * ConnectionLost. It ends by raising SaveSettingsFinished.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using ControlSoftware.Models.Helper;
using ControlSoftware.Models.XCRX;
using ControlSoftware.Properties;
using ControlSoftware.ViewModels.Interfaces;
using DevExpress.Mvvm;
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using static ControlSoftware.ViewModels.Interfaces.ISensorSettingsSensorSettingBase;

namespace ControlSoftware.ViewModels.XCRX
{
    public class XCRXSensorSettingsViewModel : ViewModelBase, ISensorSettingsSensorSettingBase
    {
        #region Properties

        public bool MeasurementModeHasChanges{ get; internal set; } = false;

        /// <summary>
        /// The setter compares the new value with the mode read from the sensor in InitData. A
        /// different value builds MeasurementModeModelResult and sets the flag, while an equal
        /// value clears both. With no fallback (the sensor has no measurement mode), any value
        /// counts as a change.
        /// </summary>
        public MeasurementMode MeasurementMode
        {
            get => GetValue<MeasurementMode>();
            set
            {
                SetValue(value);
                if(MeasurementMode != measurementModeModelFallback?.MeasurementMode)
                {
                    MeasurementModeModelResult = new MeasurementModeModel(MeasurementMode);
                    MeasurementModeHasChanges = true;
                    SetHasChanges();
                }
                else{
                    MeasurementModeModelResult = null;
                    MeasurementModeHasChanges = false;
                    SetHasChanges();
                }
            }
        }
        public static MeasurementMode[] MeasurementModes => MeasurementModeModel.MeasurementModeCollectionByAppMode();
        /// <summary>
        /// The mode to send on save; null whenever the selected mode equals the sensor's.
        /// </summary>
        public MeasurementModeModel MeasurementModeModelResult { get; private set; }

        public bool OutputTypeHasChanges { get; internal set; } = false;
        public UcOutputTypeViewModel OutputType
        {
            get => GetValue<UcOutputTypeViewModel>();
            set => SetValue(value);
        }
        /// <summary>
        /// The sensor that is read and written; it stays null when the parameterless constructor is
        /// used.
        /// </summary>
        private readonly IXCRX_Base _sensor;
        private MeasurementModeModel measurementModeModelFallback;

        private IMessageBoxService MessageBoxService => GetService<IMessageBoxService>();

        #endregion Properties
        #region IHasChanges
        public bool HasChanges { get; internal set; }
        public event EventHandler HasChangesChanged;
        public event EventHandler SaveSettingsFinished;
        public event EventHandler<string> OutputTypeChanged;
        public event EventHandler MeasurementModeChanged;
        public event EventHandler ConnectionLost;

        #endregion IHasChanges

        /// <summary>
        /// This is a runtime constructor.
        /// </summary>
        public XCRXSensorSettingsViewModel()
        {
            HasChanges = false;
        }
        /// <summary>
        /// Constructs and initializes a new instance of the <see cref="XCRXSensorSettingsViewModel"/> class
        /// using the specified XCRX sensor.
        /// </summary>
        /// <param name="sensor">
        /// An instance of <see cref="IXCRX_Base"/> representing the sensor to initialize settings from.
        /// This parameter is required and used to populate measurement modes, current settings, and available output options.
        /// </param>
        public XCRXSensorSettingsViewModel(IXCRX_Base sensor) : this()
        {
            ArgumentNullException.ThrowIfNull(sensor);
            _sensor = sensor;
            InitData();
        }

        private void InitData()
        {
            if (_sensor.HasMeasurementMode)
            {
                // The fallback is set before MeasurementMode is assigned, so the setter compares
                // against the sensor's value. A sensor mode missing from MeasurementModes is
                // replaced by the default.
                measurementModeModelFallback = new(_sensor.MeasurementMode.MeasurementMode);
                MeasurementMode = MeasurementModes.Contains(_sensor.MeasurementMode.MeasurementMode) ? _sensor.MeasurementMode.MeasurementMode : default;
            }
            // Each call creates a new sub-view-model, which drops any output-type edits in the
            // previous one. Its PWM part is hidden.
            OutputType = new() { PwmVisibility = Visibility.Collapsed };
            // Copies the sub-view-model's HasChanges into OutputTypeHasChanges, so the combined
            // flag follows edits made in it.
            OutputType.PropertyChanged += (s, e) =>
            {
                if(e.PropertyName == nameof(OutputType.HasChanges))
                {
                    OutputTypeHasChanges = OutputType.HasChanges;
                    SetHasChanges();
                }
            };
            // The flags are cleared after the MeasurementMode assignment above, whose setter may
            // have set them, so freshly loaded data starts out unchanged.
            MeasurementModeHasChanges = false;
            OutputTypeHasChanges = false;
            HasChanges = false;
            SetHasChanges();
            RaisePropertiesChanged(nameof(MeasurementModeHasChanges), nameof(HasChanges), nameof(OutputTypeHasChanges));
        }

        private void SetHasChanges()
        {
            // HasChangesChanged fires on every call, even when the combined value stays the same.
            HasChanges = MeasurementModeHasChanges || OutputTypeHasChanges;
            OnHasChangesChanged();
            // Wichtig: UI benachrichtigen!
            RaisePropertiesChanged(nameof(HasChanges));
        }

        private void OnHasChangesChanged()
        {
            HasChangesChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnSaveSettingsFinished()
        {
            SaveSettingsFinished?.Invoke(this, EventArgs.Empty);
        }

        private void OnConnectionLost(object sender)
        {
            ConnectionLost?.Invoke(sender, EventArgs.Empty);
        }


        public void UndoAll()
        {
            // Only reloads when something changed; the values are read again from the sensor's
            // current state.
            if(HasChanges)
            {
                InitData();
            }
        }
        

        public async Task SaveSettingsAsync()
        {
            if (HasChanges)
            {
                // The mode is written only when a result model exists, that is, when the selected
                // mode differs from the fallback.
                if (MeasurementModeHasChanges && MeasurementModeHasChanges && MeasurementModeModelResult != null)
                {
                    await _sensor.SetMeasurementModeAsync(MeasurementModeModelResult);
                    MeasurementModeChanged?.Invoke(this, EventArgs.Empty);
                }

                // The metadata reload and InitData are skipped when the output type has also
                // changed, because InitData would replace OutputType before its pending value is
                // sent below.
                if(MeasurementModeHasChanges && !OutputTypeHasChanges)
                {
                    await _sensor.ReloadSensorMetaDataAsync();
                    InitData();
                }


                // UcOutputTypeViewModel settings
               
                if (OutputTypeHasChanges)
                {
                    try
                    {
                        var outputType = OutputType.OutputType;
                        await _sensor.SetOutputTypeAsync(outputType);
                        // Waits two seconds after the write before listeners get the new type's
                        // name.
                        await Task.Delay(2000);
                        OutputTypeChanged?.Invoke(this, outputType.ToString());
                    }
                    catch (Exception ex)
                    {
                        // Errors while disconnecting are swallowed, so the error message and
                        // ConnectionLost still follow.
                        try
                        {
                            await _sensor.DisconnectAsync();
                        }
                        catch
                        {
                            // Ignore disconnect errors
                        }

                        MessageBoxService.ShowMessage(
                          I18N.SensorVmMbTextError + "\n" + ex.Message,
                          I18N.SensorVmMbCaptionError,
                          MessageButton.OK,
                          MessageIcon.Error
                      );
                        OnConnectionLost(this);
                    }
                }
            }
            // Raised on every call, including when nothing changed and after a failed output-type
            // write.
            OnSaveSettingsFinished();
        }

        public void ReloadData()
        {
            InitData();
        }
    }
}
