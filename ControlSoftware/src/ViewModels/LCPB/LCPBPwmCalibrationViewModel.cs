/*
 * Backs a PWM calibration screen for an LCPB sensor. It imports a two-point calibration from a
 * JSON file and writes the file's measurement mode and PWM limits to the sensor. It opens the
 * two-point calibration wizard as a modal dialog. It also turns live measurement items into a
 * liquid-level percentage shown through a UcLevelViewModel. The level bounds start from the
 * LCPBPwmLimitViewModel passed in and can be replaced with SetUpperLower, while RbCommand picks
 * whether CT2 or CT4 compensated values feed the percentage. LCPBPwmLimitViewModel holds the lower
 * and upper PWM values and sets HasChanges when they differ from the model it was built from.
 */
using ControlSoftware.Models.Helper;
using ControlSoftware.Models.LCPB;
using ControlSoftware.Properties;
using DevExpress.Mvvm;
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace ControlSoftware.ViewModels.LCPB
{
    public class LCPBPwmCalibrationViewModel : DevExpress.Mvvm.ViewModelBase
    {
        // =================================================================================================================
        // Services

        private IDialogService DialogService => GetService<IDialogService>();
        private IMessageBoxService MessageBoxService => GetService<IMessageBoxService>();
        protected IOpenFileDialogService OpenFileDialogService => GetService<IOpenFileDialogService>();
        private IDispatcherService DispatcherService => GetService<IDispatcherService>();

        /// <summary>
        /// Sensor that receives the imported mode and limits and is handed to the wizard; only the
        /// three-argument constructor sets it.
        /// </summary>
        private readonly ILCPBBase _sensor;

        public bool ImportCalibrationIsEnabled { get => GetValue<bool>(); set => SetValue(value); }
        public bool OpenTwoPointCalibrationWizardIsEnabled { get => GetValue<bool>(); set => SetValue(value); }

        public UcLevelViewModel UcLevelView { get => GetProperty(() => UcLevelView); set => SetProperty(() => UcLevelView, value); }

        private readonly SensorTypeModel sensorType;
        private LCPBPwmLimitViewModel pwmLimitViewModel;
        private LCPB_MeasurementItem measurementValueItem;
        /// <summary>
        /// Last value read from a measurement item; it is kept when a null item arrives, so the
        /// display repeats the previous reading.
        /// </summary>
        private double measurementValue = 0;
        /// <summary>
        /// Selects which compensated output UpdateActualMeasurementValue reads; it starts at CT2
        /// and changes only through RbCommand.
        /// </summary>
        private MeasurementMode measurementMode = MeasurementMode.capaTEC2;
        private double percentage = 0;

        public string CurrentMeasurementValue { get => GetValue<string>(); set => SetValue(value); }
        public event EventHandler ConnectionLost;
        public event EventHandler ReloadSensorMetaDataEvent;

        public LCPBPwmCalibrationViewModel() { }

        public LCPBPwmCalibrationViewModel(
            ILCPBBase sensor, 
            SensorTypeModel sensorType, 
            LCPBPwmLimitViewModel pwmLimitViewModel) : this()
        {
            // Each dependency is checked first, so a null argument throws ArgumentNullException
            // before any field or the level view is set.
            ArgumentNullException.ThrowIfNull(sensor, nameof(sensor));
            ArgumentNullException.ThrowIfNull(sensorType, nameof(sensorType));
            ArgumentNullException.ThrowIfNull(pwmLimitViewModel, nameof(pwmLimitViewModel));

            _sensor = sensor;
            this.sensorType = sensorType;
            this.pwmLimitViewModel = pwmLimitViewModel;
            // The level display starts with the limit view model's bounds; later bound changes go
            // through SetUpperLower.
            UcLevelView = new UcLevelViewModel(sensorType.SensorType)
            {
                PercentageVisibility = System.Windows.Visibility.Visible,
                SensorUpper = pwmLimitViewModel.Upper,
                SensorLower = pwmLimitViewModel.Lower
            };
        }

        /// <summary>
        /// Writes the measurement mode first and then the PWM limit, skipping whichever argument is
        /// null; if the limit write throws, the mode has already been sent.
        /// </summary>
        async Task SaveSettingsToSensorAsync(MeasurementModeModel measurementModeModel, PwmLimitModel pwmLimitModel)
        {
            if (measurementModeModel != null)
            {
                await _sensor.SetMeasurementModeAsync(measurementModeModel);
            }

            if (pwmLimitModel != null)
            {
                await _sensor.SetPwmLimitAsync(pwmLimitModel);
            }
        }

        public System.Windows.Input.ICommand ImportCalibration
        {
            get
            {
                // Each read of the property builds a new command; any exception from reading the
                // file or writing to the sensor ends in the error message in the catch block.
                return new AsyncCommand(async () =>
                {
                    try
                    {
                        //config import file
                        OpenFileDialogService.Filter = I18N.OpenFileDialogServiceFilterJSON;
                        // Starts the dialog in the application folder, falling back to an empty
                        // string when no base directory is set.
                        OpenFileDialogService.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory ?? string.Empty;
                        OpenFileDialogService.RestoreDirectory = true;
                        OpenFileDialogService.FilterIndex = 1;

                        // show file import dialog
                        if (OpenFileDialogService.ShowDialog())
                        {
                            // Read the calibration model from the JSON file
                            var calibrationModel = ExportImportJsonFileHelperBase<PwmTwoPointCalibrationModel>.ReadFile(
                                System.Linq.Enumerable.First<IFileInfo>(OpenFileDialogService.Files).GetFullName())
                                ?? throw new Exception("Error while reading calibration file.");

                            // A file made for another sensor type is rejected with a message, and
                            // nothing is written to the sensor.
                            if (calibrationModel.SensorType != sensorType.SensorType)
                            {
                                MessageBoxService.ShowMessage(string.Format(I18N.LCPBSensorViewLevelTabImportConfWrongType, calibrationModel.SensorType.ToString(), sensorType.SensorType.ToString()), "Error", MessageButton.OK, MessageIcon.Error);
                                return;
                            }

                            // Both limits come from the calibration's averages for its own
                            // measurement mode, so the mode and limits written together come from
                            // the same file.
                            var pwmLimit = new PwmLimitModel()
                            {
                                Lower = calibrationModel.LowerAverageByMode(),
                                Upper = calibrationModel.UpperAverageByMode(),
                            };

                            await SaveSettingsToSensorAsync(new MeasurementModeModel(calibrationModel.MeasurementMode), pwmLimit);

                            // Raised only after both writes have finished, so the owner reloads
                            // values the sensor already holds.
                            ReloadSensorMetaDataEvent?.Invoke(this, EventArgs.Empty);

                            MessageBoxService.ShowMessage(I18N.LCPBSensorViewLevelTabImportConfOk, "Success", MessageButton.OK, MessageIcon.Information);
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBoxService.ShowMessage(I18N.ImportConfErrorMessage + "\r\n\r\n" + ex.Message, "Error", MessageButton.OK, MessageIcon.Error);
                    }
                });
            }
        }

        // =================================================================================================================
        // Two point calibration
        // ViewModel should not manage this, but the fastest & easiest way is to put this into the existing code
        public System.Windows.Input.ICommand OpenTwoPointCalibrationWizard
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // The wizard works on the same sensor, in PWM calibration mode.
                    var vm = new LCPBTwoPointCalibrationWizardViewModel(_sensor, false, LCPBTwoPointCalibrationWizardViewModel.CalibrationType.PWM);
                    // A lost connection inside the wizard disables this page's buttons and is
                    // raised again with this view model as sender.
                    vm.ConnectionLostHandler.ConnectionLost += (object s, EventArgs e) =>
                    {
                        EnableButtons(false);
                        ConnectionLost?.Invoke(this, e);
                    };

                    // Shown modally with no dialog buttons; the wizard view is located by its
                    // name.
                    DialogService.ShowDialog(System.Array.Empty<UICommand>(), I18N.LCPBSensorViewModelPwmLimitsWizardDialog, "LCPBTwoPointCalibrationWizardView", vm);

                    // Runs after the dialog closes whatever the wizard did, so sensor data is
                    // reloaded on every close.
                    ReloadSensorMetaDataEvent?.Invoke(this, EventArgs.Empty);
                });
            }
        }

        /// <summary>
        /// Enable or disable the buttons
        /// </summary>
        /// <param name="isEnabled">Flag, enable if true, otherwise false.</param>
        public void EnableButtons(bool isEnabled)
        {
            ImportCalibrationIsEnabled = isEnabled;
            OpenTwoPointCalibrationWizardIsEnabled = isEnabled;
            RaisePropertiesChanged(nameof(ImportCalibrationIsEnabled));
            RaisePropertiesChanged(nameof(OpenTwoPointCalibrationWizardIsEnabled));
        }

        public void UpdatePercentageLiquidHeight(double percentage)
        {
            // Passes the value through unchanged, unlike UpdateActualMeasurementValue, which
            // computes and truncates its own percentage.
            UcLevelView.SetPercentageLiquidHeight(percentage);
            RaisePropertiesChanged(nameof(UcLevelView));
        }

        public void UpdateActualMeasurementValue(LCPB_MeasurementItem measurementValue)
        {
            // With a null item the previous reading is kept, and the text and percentage are
            // recomputed from that last value.
            if (measurementValue != null)
            {
                measurementValueItem = measurementValue;

                // Only CT2 and CT4 are read; any other mode leaves the previous value in place.
                if (measurementMode == MeasurementMode.capaTEC2)
                {
                    this.measurementValue = measurementValue.OutputValue.capaTEC2.Compensated;
                }
                else if (measurementMode == MeasurementMode.capaTEC4)
                {
                    this.measurementValue = measurementValue.OutputValue.capaTEC4.Compensated;
                }
            }

            // Shown in parentheses, for example (150.5).
            this.CurrentMeasurementValue = $"({ this.measurementValue})";

            // Convert.ToInt64 rounds to the nearest whole number with halves going to even, so
            // 150.5 becomes 150 and 151.5 becomes 152 before the percentage is taken.
            float TmpSensorValue = Convert.ToInt64(this.measurementValue);
            double SensorDiff = (UcLevelView.SensorUpper - UcLevelView.SensorLower);
            double SensorBase = UcLevelView.SensorLower;

            // Bei einer Kalibrierung ist es notwendig das der Zwischenwert sich ändern kann, da der obere und untere Wert unter Umständen gleich ist.
            if (Math.Abs(SensorDiff) < 0.000001f)
            {
                // Equal bounds would divide by zero, so the level reads 0 percent instead.
                this.percentage = 0;
            }
            else
            {
                // Equals (value - lower) / (upper - lower) * 100. With lower 100, upper 200 and
                // value 150 it gives 50. A value outside the bounds gives a result below 0 or
                // above 100, which is not clamped here.
                this.percentage = ((SensorBase - TmpSensorValue) / (SensorDiff) * -1.0) * 100;
            }

            // The cast drops the fraction toward zero, so 49.9 shows as 49 and -0.5 as 0.
            UcLevelView.SetPercentageLiquidHeight((int)this.percentage);

            RaisePropertiesChanged(nameof(UcLevelView));
        }

        public void SetUpperLower(double upper, double lower)
        {
            // New bounds only affect the next computed percentage; the level already shown is not
            // recalculated here.
            UcLevelView.SensorUpper = upper;
            UcLevelView.SensorLower = lower;

            RaisePropertiesChanged(nameof(UcLevelView));
        }

        /// <summary>
        /// Command to determine which measurement path should be used (CT2 or CT4).
        /// </summary>
        public ICommand<string> RbCommand
        {
            get
            {
                // Parameters other than rbCT2 and rbCT4 leave the mode unchanged; the choice takes
                // effect with the next measurement update.
                return new DelegateCommand<string>(s =>
                {
                    if (s == "rbCT2")
                    {
                        this.measurementMode = MeasurementMode.capaTEC2;
                    }

                    if (s == "rbCT4")
                    {
                        this.measurementMode = MeasurementMode.capaTEC4;
                    }
                });
            }
        }
    }

    /// <summary>
    /// Represents a ViewModel for PWM limits.
    /// </summary>
    public class LCPBPwmLimitViewModel : DevExpress.Mvvm.ViewModelBase, System.ComponentModel.IDataErrorInfo
    {
        #region [ Json property ]

        /// <summary>
        /// Gets or sets the lower PWM value.
        /// </summary>
        [JsonProperty]
        public long Lower { get => GetValue<long>(); set => SetValue(value); }

        /// <summary>
        /// Gets or sets the upper PWM value.
        /// </summary>
        [JsonProperty]
        public long Upper { get => GetValue<long>(); set => SetValue(value); }

        /// <summary>
        /// Gets the minimum lower limit.
        /// </summary>
        [JsonProperty]
        public int MinLower { get; } = -9999999;

        /// <summary>
        /// Gets the maximum lower limit.
        /// </summary>
        [JsonProperty]
        public int MaxLower { get; } = 9999999;

        /// <summary>
        /// Gets the minimum upper limit.
        /// </summary>
        [JsonProperty]
        public int MinUpper { get; } = -9999999;

        /// <summary>
        /// Gets the maximum upper limit.
        /// </summary>
        [JsonProperty]
        public int MaxUpper { get; } = 9999999;

        #endregion

        /// <summary>
        /// Gets a value indicating whether there have been changes.
        /// </summary>
        public bool HasChanges { get => GetValue<bool>(); set => SetValue(value); }

        /// <summary>
        /// Initializes a new instance of the <see cref="LCPBPwmLimitViewModel"/> class.
        /// </summary>
        public LCPBPwmLimitViewModel()
        {
            // Without a source model the view starts read-only with no buttons, and its baseline
            // is a new PwmLimitModel.
            HasChanges = false;
            ShowButtons = false;
            IsReadOnly = true;
        }

        /// <summary>
        /// Baseline that Lower and Upper are compared with to decide HasChanges.
        /// </summary>
        private PwmLimitModel PwmLimitModelFallback = new PwmLimitModel();

        /// <summary>
        /// Initializes a new instance of the <see cref="LCPBPwmLimitViewModel"/> class with the specified PWM limit model.
        /// </summary>
        /// <param name="PwmLimitModel">The PWM limit model.</param>
        [JsonConstructor]
        public LCPBPwmLimitViewModel(PwmLimitModel PwmLimitModel, bool isOnlyView) :
            this()
        {
            // The passed model becomes the baseline; HasChanges is cleared again after Lower and
            // Upper have been copied from it.
            PwmLimitModelFallback = PwmLimitModel;
            Lower = PwmLimitModel.Lower;
            Upper = PwmLimitModel.Upper;
            HasChanges = false;
            // A view-only instance hides the buttons and is read-only; otherwise it shows them and
            // accepts edits.
            ShowButtons = !isOnlyView;
            IsReadOnly = isOnlyView;
        }

        /// <summary>
        /// Gets a value indicating whether to show buttons.
        /// </summary>
        public bool ShowButtons { get; private set; }

        /// <summary>
        /// Gets a value indicating if this is read-only.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Gets the command to spin.
        /// </summary>
        public System.Windows.Input.ICommand SpinCommand
        {
            get
            {
                return new DelegateCommand<object>(s =>
                {
                    if (hasErrors)
                    {
                        this.HasChanges = false;
                        return;
                    }

                    // A difference in either bound from the baseline sets HasChanges; returning
                    // both bounds to their original values clears it again.
                    this.HasChanges = this.Upper != PwmLimitModelFallback.Upper || this.Lower != PwmLimitModelFallback.Lower;
                    RaisePropertiesChanged(nameof(HasChanges));
                });
            }
        }

        bool hasErrors = false;

        /// <summary>
        /// Gets the error.
        /// </summary>
        public string Error => string.Empty;

        /// <summary>
        /// Gets the error message for the specified column name.
        /// </summary>
        /// <param name="columnName">The name of the column.</param>
        /// <returns>The error message.</returns>
        public string this[string columnName]
        {
            get
            {
                string error = string.Empty;
                hasErrors = false;

                return error;
            }
        }
    }
}
