using ControlSoftware.Models.Helper;
using ControlSoftware.Models.XCRX;
using ControlSoftware.Properties;
using DevExpress.Mvvm;
using DevExpress.Xpf.Editors;
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ControlSoftware.ViewModels.XCRX
{
    /// <summary>
    /// Holds QCRA calibration settings for the live chart. It touches no hardware; the owner reacts
    /// to the events it raises.
    /// </summary>
    public class QCRARCLiveChartLabJackSettingsViewModel : ViewModelBase
    {
        #region [PrivateFields]
        /// <summary>
        /// The parameterless constructor leaves this at the enum default, and imports are compared
        /// against that value.
        /// </summary>
        private SensorType sensorType;
        #endregion [PrivateFields]

        #region [Service]
        private IDialogService DialogService => GetService<IDialogService>();
        protected ISaveFileDialogService SaveFileDialogService => GetService<ISaveFileDialogService>();
        private IMessageBoxService MessageBoxService => GetService<IMessageBoxService>();
        protected IOpenFileDialogService OpenFileDialogService => GetService<IOpenFileDialogService>();
        private IDispatcherService DispatcherService => GetService<IDispatcherService>();
#endregion [Service]

        #region [Props]
        /// <summary>
        /// Gets or sets the cat fountain model containing calibration data and settings for the CatFountain sensor.
        /// </summary>
        public QCRAModel CatFountainModel { get => GetValue<QCRAModel>(); set => SetValue(value); }

        /// <summary>
        /// Gets a value indicating whether the actual calibration values (resistance, capacitive, temperature, or hysteresis) have been set.
        /// </summary>
        public bool ActualValuesSet { get; private set; } = false;

        /// <summary>
        /// Gets or sets a value indicating whether saving the calibration is enabled.
        /// </summary>
        public bool SaveCalibrationIsEnabled { get => GetValue<bool>(); set => SetValue(value); }

        /// <summary>
        /// Gets a value indicating whether the TsNoffNon toggle switch is checked.
        /// </summary>
        public bool TsNoffNon { get; private set; } = false;

        /// <summary>
        /// Gets or sets the current measurement value from the connected XCRX sensor, including resistance, capacitance, and temperature readings.
        /// </summary>
        public XCRXSensorMeasurementItem CurrentMeasurementValue { get; set; }

        /// <summary>
        /// Gets the collection of available matching types for the current sensor configuration, such as Capacitive and Resistance, Capacitive only, or Resistance only.
        /// </summary>
        public ObservableCollection<MatchingTypeModel> MatchingTypes { get; }

        /// <summary>
        /// Gets or sets the currently selected matching type for measurement and validation.
        /// </summary>
        public MatchingTypeModel SelectedMatchingType { get; set; }
        #endregion [Props]

        #region [Events]
        /// <summary>
        /// Event triggered when the calibration has been successfully imported.
        /// </summary>
        public event EventHandler CalibrationImportedEvent;

        /// <summary>
        /// Event triggered when the calibration has been successfully saved.
        /// </summary>
        public event EventHandler CalibrationSavedEvent;

        /// <summary>
        /// Event triggered when the actual values have been added.
        /// </summary>
        public event EventHandler AddActualValuesEvent;

        /// <summary>
        /// Event triggered when the value of the spin edit control has changed.
        /// </summary>
        public event EventHandler SpinEditValueChangedEvent;

        /// <summary>
        /// Event triggered when the toggle switch is checked.
        /// </summary>
        public event EventHandler ToggleSwitchIsCheckedEvent;
        #endregion [Events]

        #region [Construtor / Destruktor / Dispose]
        /// <summary>
        /// Initializes a new instance of the <see cref="QCRARCLiveChartLabJackSettingsViewModel"/> class with default settings.
        /// </summary>
        public QCRARCLiveChartLabJackSettingsViewModel() : base()
        {
            // Init
            this.SaveCalibrationIsEnabled = false;
            this.MatchingTypes = new ObservableCollection<MatchingTypeModel>()
            {
                new MatchingTypeModel
                {
                    MatchingType = MatchingType.CandR,
                    Name = "Capacitive and Resistance"
                },
                 new MatchingTypeModel
                {
                    MatchingType = MatchingType.CorR,
                    Name = "Capacitive or Resistance"
                },
                new MatchingTypeModel
                {
                    MatchingType = MatchingType.C,
                    Name = "Capacitive"
                },
                  new MatchingTypeModel
                {
                    MatchingType = MatchingType.R,
                    Name = "Resistance"
                }
            };
            // "Capacitive and Resistance" is the default selection.
            this.SelectedMatchingType = this.MatchingTypes.First(c => c.MatchingType == MatchingType.CandR);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QCRARCLiveChartLabJackSettingsViewModel"/> class with the specified sensor type and cat fountain model.
        /// </summary>
        /// <param name="sensorType">The type of sensor to be configured.</param>
        /// <param name="catFountainModel">The cat fountain model containing calibration data and settings.</param>
        public QCRARCLiveChartLabJackSettingsViewModel(SensorType sensorType, QCRAModel catFountainModel) : this()
        {
            // Init
            this.sensorType = sensorType;
            // The model is kept by reference, so edits made here are visible to whoever passed it
            // in.
            this.CatFountainModel = catFountainModel;
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="QCRARCLiveChartLabJackSettingsViewModel"/> class.
        /// </summary>
        ~QCRARCLiveChartLabJackSettingsViewModel()
        {
            // There is nothing to release; the pattern only mirrors the other view model.
            this.Dispose(false);
        }

        /// <summary>
        /// Releases the resources used by this instance.
        /// </summary>
        /// <param name="disposing">True when called from <see cref="Dispose()"/>, false when called from the finalizer.</param>
        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Releases the resources used by this instance.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion [Construtor / Destruktor / Dispose]

        #region [Commands]
        /// <summary>
        /// Gets the command used to import calibration data.
        /// </summary>
        public ICommand ImportCalibration => new AsyncCommand(async () =>
        {
            try
            {
                OpenFileDialogService.Filter = I18N.OpenFileDialogServiceFilterJSON;
                OpenFileDialogService.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory ?? "";
                OpenFileDialogService.RestoreDirectory = true;
                OpenFileDialogService.FilterIndex = 1;

                // On cancel, nothing changes and no event is raised.
                if (OpenFileDialogService.ShowDialog())
                {
                    var openFile = ExportImportJsonFileHelperBase<QCRAModel>.ReadFile(OpenFileDialogService.Files.First().GetFullName()) ?? throw new Exception("Error while reading calibration file.");

                    // Sensor type equal?
                    if (openFile.SensorType != this.sensorType)
                    {
                        this.MessageBoxService.ShowMessage(string.Format(I18N.LCPBSensorViewLevelTabImportConfWrongType, openFile.SensorType.ToString(), this.sensorType.ToString()), "Error", MessageButton.OK, MessageIcon.Error);
                        return;
                    }

                    // Only the calibration values are copied into the shared model. Unlike the
                    // spin edits, importing does not enable saving.
                    this.CatFountainModel.Resistance = openFile.Resistance;
                    this.CatFountainModel.Capacitive = openFile.Capacitive;
                    this.CatFountainModel.Temperature = openFile.Temperature;
                    this.CatFountainModel.CapHysteresis = openFile.CapHysteresis;
                    this.CatFountainModel.ResHysteresis = openFile.ResHysteresis;

                    this.ActualValuesSet = true;

                    // No property change is raised here; the owner refreshes on this event.
                    this.CalibrationImportedEvent?.Invoke(this, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                this.MessageBoxService.ShowMessage(I18N.ImportConfErrorMessage + "\r\n\r\n" + ex.Message, "Error", MessageButton.OK, MessageIcon.Error);
            }
        });

        /// <summary>
        /// Gets the command used to save calibration data.
        /// </summary>
        public ICommand SaveCalibration => new AsyncCommand(async () =>
        {
            try
            {
                this.SaveFileDialogService.Filter = I18N.SaveFileDialogServiceFilterJSON;
                this.SaveFileDialogService.DefaultExt = I18N.SaveFileDialogServiceDefaultExtJSON;
                this.SaveFileDialogService.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory ?? "";
                this.SaveFileDialogService.RestoreDirectory = true;
                this.SaveFileDialogService.DefaultFileName = $"GALLANIX_QCRA" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
                this.SaveFileDialogService.FilterIndex = 1;

                if (this.SaveFileDialogService.ShowDialog())
                {
                    ExportImportJsonFileHelperBase<QCRAModel>.GenerateFile(this.SaveFileDialogService.GetFullFileName(), this.CatFountainModel);

                    // The event is raised only after the file was written, since a write exception
                    // skips it.
                    this.CalibrationSavedEvent?.Invoke(this, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                this.MessageBoxService.ShowMessage(I18N.ImportConfErrorMessage + "\r\n\r\n" + ex.Message, "Error", MessageButton.OK, MessageIcon.Error);
            }
        });

        /// <summary>
        /// Gets the command used to add actual measurement values to the cat fountain model for calibration purposes.
        /// </summary>
        public ICommand AddActualValuesCommand => new DelegateCommand<object>((s) =>
        {
            if (this.CurrentMeasurementValue is null)
                return;
            
            this.ActualValuesSet = true;
            this.SaveCalibrationIsEnabled = true;

            // Convert.ToInt64 rounds ties to even, so a reading of 2.5 is stored as 2.
            this.CatFountainModel.Resistance = Convert.ToInt64(this.CurrentMeasurementValue.Resistance);
            this.CatFountainModel.Capacitive = Convert.ToInt64(this.CurrentMeasurementValue.Capacitive);
            this.CatFountainModel.Temperature = this.CurrentMeasurementValue.SensorTemp;
         
            // The event fires before the property notifications, so handlers see the new values
            // first.
            this.AddActualValuesEvent?.Invoke(this, EventArgs.Empty);

            this.RaisePropertiesChanged(nameof(this.SaveCalibrationIsEnabled), nameof(this.CatFountainModel));
        });

        /// <summary>
        /// Gets the command that updates the corresponding property in the application model when a spin edit control's value changes.
        /// </summary>
        public ICommand SpinEditValueChanged => new DelegateCommand<object>((s)=>
        {
            // The branches match the SpinEdit names in the view, and an unknown name still raises
            // the event and the notification.
            if (s is SpinEdit spinEdit)
            {
                if (spinEdit.Name == "spinCapHysteresis")
                    this.CatFountainModel.CapHysteresis = Convert.ToInt64(spinEdit.Value);

                if (spinEdit.Name == "spinResHysteresis")
                    this.CatFountainModel.ResHysteresis = Convert.ToInt64(spinEdit.Value);

                if (spinEdit.Name == "spinRes")
                {
                    // Editing resistance or capacitance by hand counts as setting the calibration,
                    // but hysteresis edits do not.
                    this.ActualValuesSet = true;
                    this.SaveCalibrationIsEnabled = true;
                    this.CatFountainModel.Resistance = Convert.ToInt64(spinEdit.Value);
                }

                if (spinEdit.Name == "spinCap")
                {
                    this.ActualValuesSet = true;
                    this.SaveCalibrationIsEnabled = true;
                    this.CatFountainModel.Capacitive = Convert.ToInt64(spinEdit.Value);
                }

                this.SpinEditValueChangedEvent?.Invoke(this, EventArgs.Empty);
                this.RaisePropertiesChanged(nameof(this.CatFountainModel));
            }
        });

        /// <summary>
        /// Gets the command that handles the toggle switch state change event for the XCRX sensor settings.
        /// </summary>
        public ICommand ToggleSwitchIsChecked => new DelegateCommand<object>((s) =>
        {
            if (s is ToggleSwitch toggleSwitch)
            {
                // Only the toggle named "tsnoffnon" is handled; an unchecked or indeterminate
                // state counts as false.
                if (toggleSwitch.Name == "tsnoffnon")
                {
                    this.TsNoffNon = toggleSwitch.IsChecked ?? false;
                    this.ToggleSwitchIsCheckedEvent?.Invoke(this, EventArgs.Empty);
                }

            }
        });
        #endregion [Commands]
    }
}
