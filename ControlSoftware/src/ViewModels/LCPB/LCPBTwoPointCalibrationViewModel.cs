/*
 * Keeps a two-point level calibration (an upper and a lower raw reading) for one capacitive level
 * sensor, and shows live readings as a fill percentage on a level gauge. The calibrationModel
 * field is the shared state. The wizard, the "set actual" buttons, the spin editors, the radio
 * buttons and file import all write into it. Save writes it to JSON, and
 * UpdateActualMeasurementValue reads its measurement mode to pick which compensated value to show.
 * The gauge bounds in UcLevelView are updated next to the model so that the displayed percentage
 * follows the current calibration.
 */
using ControlSoftware.Models.Helper;
using ControlSoftware.Models.LCPB;
using DevExpress.Mvvm;
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using ControlSoftware.Views.LCPB;
using I18N = ControlSoftware.Properties.I18N;

namespace ControlSoftware.ViewModels.LCPB
{
    public class LCPBTwoPointCalibrationViewModel : ViewModelBase
    {
        #region Measured value
        /// <summary>
        /// Last raw reading taken from the sensor. Both the live percentage and the "set actual"
        /// buttons use it, so it keeps its old value when an update arrives without an item.
        /// </summary>
        private double measurementValue;
        private float percentage;
        #endregion
        readonly ILCPBBase sensor;
        readonly SensorTypeModel sensorType;
        /// <summary>
        /// The one object that SaveCalibration writes to disk. The sensor constructor replaces this
        /// initial instance with one that carries the sensor's identity.
        /// </summary>
        private TwoPointCalibrationModel calibrationModel = new TwoPointCalibrationModel();
        private LCPB_MeasurementItem measurementValueItem;

        private IDialogService DialogService => GetService<IDialogService>();
        protected ISaveFileDialogService SaveFileDialogService => GetService<ISaveFileDialogService>();
        private IMessageBoxService MessageBoxService => GetService<IMessageBoxService>();
        protected IOpenFileDialogService OpenFileDialogService => GetService<IOpenFileDialogService>();
        private IDispatcherService DispatcherService => GetService<IDispatcherService>();
        public bool OpenTwoPointCalibrationWizardIsEnabled
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }
        public bool SaveCalibrationIsEnabled
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }
        public bool ImportCalibrationIsEnabled
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }
        public UcLevelViewModel UcLevelView
        {
            get => GetProperty(() => UcLevelView);
            set => SetProperty(() => UcLevelView, value);
        }
        public long UpperValue
        {
            get => GetValue<long>();
            set => SetValue(value);
        }
        public long LowerValue
        {
            get => GetValue<long>();
            set => SetValue(value);
        }


        public string CurrentMeasurementValue
        {
            get => GetValue<string>();
            set => SetValue(value);
        }
        public event EventHandler? ConnectionLost;
        public event EventHandler? ReloadSensorMetaDataEvent;

        /// <summary>
        /// Leaves sensor and sensorType null and UcLevelView unset, so the commands and
        /// UpdateActualMeasurementValue depend on the two-argument constructor.
        /// </summary>
        public LCPBTwoPointCalibrationViewModel()
        {
        }
        public LCPBTwoPointCalibrationViewModel(ILCPBBase sensor, SensorTypeModel sensorType) : this()
        {
            ArgumentNullException.ThrowIfNull(sensor, nameof(sensor));
            ArgumentNullException.ThrowIfNull(sensorType, nameof(sensorType));

            this.sensor = sensor;
            this.sensorType = sensorType;

            // The gauge starts with the same default range of 0 to 100000 as UpperValue,
            // LowerValue and the model's stored range, so the percentage is consistent before any
            // calibration is loaded.
            UcLevelView = new UcLevelViewModel(sensorType.SensorType)
            {
                PercentageVisibility = Visibility.Visible,
                SensorUpper = 100000,
                SensorLower = 0
            };
            UpperValue = 100000;
            LowerValue = 0;
            CurrentMeasurementValue = "";

            var version = sensor.FirmwareProtocolVersion;
            var hardVersion = sensor.HardwareVersion;
            // Identity and version data are taken once, here, and are saved with every exported
            // file. The mode starts as capaTEC2 until a radio button or an import changes it.
            calibrationModel = new TwoPointCalibrationModel()
            {
                SensorName = sensor.Name,
                SensorType = sensorType.SensorType,
                ProtocolVersion = version.ProtocolVersion.GetVersion(),
                FirmwareVersion = version.FirmwareVersion.GetVersion(),
                HardwareVersion = hardVersion.GetVersion(VersionVersion.MajorMinorRevisionBuild),
                MeasurementMode = GALLANIX.Framework.Communication20.Protocol.ES2P.MeasurementMode.capaTEC2,
                InterfaceVoltage = InterfaceVoltageTypeModel.GetInterfaceVoltageString(sensor.InterfaceVoltage),
                TransmissionType = sensor.TransmissionType.ToString(),
                Date = DateTime.Now
            };
        }
        /// <summary>
        /// Writes one bound in three places, the saved model, the gauge and the bound property, so
        /// that they cannot drift apart.
        /// </summary>
        private void SetUpperValue(long value)
        {
            calibrationModel.UpperValue = value;
            UcLevelView.SensorUpper = value;
            UpperValue = value;
            RaisePropertiesChanged(new string[] { nameof(UpperValue), nameof(UcLevelView) });
        }

        private void SetLowerValue(long value)
        {
            calibrationModel.LowerValue = value;
            UcLevelView.SensorLower = value;
            LowerValue = value;
            RaisePropertiesChanged(new string[] { nameof(UpperValue), nameof(UcLevelView) });
        }

        #region Command
        public ICommand ImportCalibration
        {
            // Each read of this property builds a new command. Any failure, including an
            // unreadable file, is caught below and shown as an error message instead of being
            // thrown.
            get => new AsyncCommand(async () =>
            {
                try
                {
                    OpenFileDialogService.Filter = I18N.OpenFileDialogServiceFilterJSON;
                    OpenFileDialogService.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory ?? "";
                    OpenFileDialogService.RestoreDirectory = true;
                    OpenFileDialogService.FilterIndex = 1;

                    if (OpenFileDialogService.ShowDialog() == true)
                    {
                        // Only the first selected file is read. A null result from the reader is
                        // turned into an exception so that it reaches the same error message as a
                        // parse failure.
                        var selectedCalibrationFileModel = ExportImportJsonFileHelperBase<TwoPointCalibrationModel>.ReadFile(OpenFileDialogService.Files.First().GetFullName()) ?? throw new Exception("Error while reading calibration file.");

                        // A file calibrated for a different sensor type is rejected before any
                        // value is copied, so the current calibration stays unchanged.
                        if (selectedCalibrationFileModel.SensorType != sensorType.SensorType)
                        {
                            // Error message
                            _ = MessageBoxService.ShowMessage(string.Format(I18N.LCPBSensorViewLevelTabImportConfWrongType, selectedCalibrationFileModel.SensorType.ToString(), sensorType.SensorType.ToString()), "Error", MessageButton.OK, MessageIcon.Error);
                            return;
                        }

                        // Only the two bounds and the mode are taken from the file. The name,
                        // versions and date in calibrationModel stay those of the connected
                        // sensor, so a later save records this sensor.
                        calibrationModel.UpperValue = selectedCalibrationFileModel.UpperValue;
                        calibrationModel.LowerValue = selectedCalibrationFileModel.LowerValue;
                        calibrationModel.MeasurementMode = selectedCalibrationFileModel.MeasurementMode;
                        UcLevelView.SensorUpper = calibrationModel.UpperValue;
                        UpperValue = calibrationModel.UpperValue;

                        UcLevelView.SensorLower = calibrationModel.LowerValue;
                        LowerValue = calibrationModel.LowerValue;
                    }
                }
                catch (Exception exc)
                {
                    // Error message
                    _ = MessageBoxService.ShowMessage(I18N.ImportConfErrorMessage + "\r\n\r\n" + exc.Message, "Error", MessageButton.OK, MessageIcon.Error);
                }
            });
        }
        public ICommand SaveCalibration
        {
            get => new AsyncCommand(async () =>
            {
                try
                {
                    SaveFileDialogService.Filter = I18N.SaveFileDialogServiceFilterJSON;
                    SaveFileDialogService.DefaultExt = I18N.SaveFileDialogServiceDefaultExtJSON;
                    SaveFileDialogService.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory ?? "";
                    SaveFileDialogService.RestoreDirectory = true;
                    // The timestamp in the file name uses the yyyy-MM-dd-HH-mm-ss pattern, so
                    // repeated saves do not suggest the same name unless they happen within the
                    // same second.
                    SaveFileDialogService.DefaultFileName = $"GALLANIX_capaTEC_Two_Point_Calibration{DateTime.Now:yyyy-MM-dd-HH-mm-ss}";
                    SaveFileDialogService.FilterIndex = 1;

                    if (SaveFileDialogService.ShowDialog() == true)
                    {
                        ExportImportJsonFileHelperBase<TwoPointCalibrationModel>.GenerateFile(SaveFileDialogService.GetFullFileName(), calibrationModel);
                    }
                }
                catch (Exception exc)
                {
                    // Error message
                    _ = MessageBoxService.ShowMessage(I18N.ImportConfErrorMessage + "\r\n\r\n" + exc.Message, "Error", MessageButton.OK, MessageIcon.Error);
                }
            });
        }
        /// TwoPointCalibration Wizard command
        public ICommand OpenTwoPointCalibrationWizard
        {
            // The dialog is modal. The bounds are read back only after it closes, and they are
            // applied even when the wizard is closed without finishing.
            get => new DelegateCommand(() =>
            {
                var viewModel = new LCPBTwoPointCalibrationWizardViewModel(sensor, false, LCPBTwoPointCalibrationWizardViewModel.CalibrationType.Measurement);
                // When the wizard reports a lost connection, this view's buttons are disabled and
                // the event is passed on with this view model as the sender.
                viewModel.ConnectionLostHandler.ConnectionLost += (s, e) =>
                {
                    EnableButtons(false);

                    ConnectionLost?.Invoke(this, e);
                };

                DialogService.ShowDialog(Array.Empty<UICommand>(), I18N.LCPBTwoPointCalibrationViewModelTwoPointWizardDialog, nameof(LCPBTwoPointCalibrationWizardView), viewModel);
                // The lower bound is applied first, then the upper one. The metadata reload is
                // raised only after both are stored.
                SetLowerValue(Convert.ToInt64(viewModel.LowerValue));
                SetUpperValue(Convert.ToInt64(viewModel.UpperValue));
                ReloadSensorMetaDataEvent?.Invoke(this, EventArgs.Empty);

            });
        }

        /// <summary>
        /// Turns all three action buttons on or off together. Nothing here re-enables them after a
        /// connection loss, so that is left to the caller.
        /// </summary>
        public void EnableButtons(bool isEnabled)
        {
            OpenTwoPointCalibrationWizardIsEnabled = isEnabled;
            SaveCalibrationIsEnabled = isEnabled;
            ImportCalibrationIsEnabled = isEnabled;

            RaisePropertiesChanged(new string[] { nameof(OpenTwoPointCalibrationWizardIsEnabled), nameof(SaveCalibrationIsEnabled), nameof(ImportCalibrationIsEnabled) });
        }

        /// <summary>
        /// The value taken depends on the mode stored in calibrationModel. For a mode other than
        /// capaTEC2 or capaTEC4, and for a null item, the previous reading is kept and the
        /// percentage is worked out again from it.
        /// </summary>
        public void UpdateActualMeasurementValue(LCPB_MeasurementItem measurementValue)
        {
            if (measurementValue != null)
            {
                measurementValueItem = measurementValue;

                if (calibrationModel.MeasurementMode == GALLANIX.Framework.Communication20.Protocol.ES2P.MeasurementMode.capaTEC2)
                {
                    this.measurementValue = measurementValue.OutputValue.capaTEC2.Compensated;
                }
                else if (calibrationModel.MeasurementMode == GALLANIX.Framework.Communication20.Protocol.ES2P.MeasurementMode.capaTEC4)
                {
                    this.measurementValue = measurementValue.OutputValue.capaTEC4.Compensated;
                }
            }
            CurrentMeasurementValue = $"({this.measurementValue})";

            // The reading is rounded to a whole number before the percentage is computed.
            float sensorValue = Convert.ToInt64(this.measurementValue);
            // The span comes from the bound properties. The spin editor command changes only the
            // model and the gauge, not these properties.
            float delta = UpperValue - LowerValue;
            float lower = LowerValue;

            // An empty span (upper equal to lower) would divide by zero, so the gauge shows 0
            // percent instead.
            if (Math.Abs(delta) < 0.000001f)
            {
                percentage = 0;
            }
            else
            {
                // This is (reading - lower) / (upper - lower) * 100. For example, lower 0, upper
                // 100000 and reading 25000 give ((0 - 25000) / 100000) * -1 * 100 = 25. Readings
                // outside the range give values below 0 or above 100, and these are not clamped.
                percentage = ((lower - sensorValue) / delta) * -1 * 100;
            }
            // The cast to int truncates toward zero, so 99.9 is shown as 99.
            UcLevelView.SetPercentageLiquidHeight((int)percentage);
            RaisePropertiesChanged(new string[] { nameof(UcLevelView) });
        }

        #region Click event on set Actual to a ValueSlot
        public ICommand SetActualTo
        {
            // The target bound is chosen by the button's Name. Parameters that are not a
            // SimpleButton are ignored, and a SimpleButton with any other name throws.
            get => new DelegateCommand<object>((s) =>
            {
                if (s is DevExpress.Xpf.Core.SimpleButton b)
                {
                    if (b.Name == "setActualUpper")
                    {
                        SetUpperValue(Convert.ToInt64(measurementValue));
                    }
                    else if (b.Name == "setActualLower")
                    {
                        SetLowerValue(Convert.ToInt64(measurementValue));
                    }
                    else
                    {
                        throw new NotImplementedException();
                    }
                    RaisePropertiesChanged(new string[] { nameof(UpperValue), nameof(LowerValue), nameof(UcLevelView) });
                }
            });
        }
        #endregion

        #region ValueChanged event on Spin Edit
        public ICommand SpinEditValueChanged
        {
            // Writes the editor value into the model and the gauge only. Parameters that are not a
            // SpinEdit are ignored, and a SpinEdit with a name other than spinUpper or spinLower
            // throws.
            get => new DelegateCommand<object>((s) =>
            {
                if (s is DevExpress.Xpf.Editors.SpinEdit spinEdit)
                {
                    if (spinEdit.Name == "spinUpper")
                    {
                        calibrationModel.UpperValue = Convert.ToInt64(spinEdit.Value);
                        UcLevelView.SensorUpper = Convert.ToDouble(spinEdit.Value);
                        return;
                    }
                    else if (spinEdit.Name == "spinLower")
                    {
                        calibrationModel.LowerValue = Convert.ToInt64(spinEdit.Value);
                        UcLevelView.SensorLower = Convert.ToDouble(spinEdit.Value);
                        return;
                    }

                    throw new NotImplementedException();
                }
            });
        }
        #endregion

        #region RadioButtons
        public ICommand<string> RbCommand
        {
            get
            {
                // Any parameter other than rbCT2 or rbCT4 leaves the mode unchanged. The new mode
                // decides which compensated value the next measurement update shows, and it is
                // saved with the calibration.
                return new DelegateCommand<string>(rb =>
                {
                    if (rb == "rbCT2")
                    {
                        calibrationModel.MeasurementMode = GALLANIX.Framework.Communication20.Protocol.ES2P.MeasurementMode.capaTEC2;
                    }
                    if (rb == "rbCT4")
                    {
                        calibrationModel.MeasurementMode = GALLANIX.Framework.Communication20.Protocol.ES2P.MeasurementMode.capaTEC4;
                    }
                });
            }
        }
        #endregion

        #endregion
    }
}
