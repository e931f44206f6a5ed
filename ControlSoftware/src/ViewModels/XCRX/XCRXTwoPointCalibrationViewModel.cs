/*
 * Lets the user set a two-point calibration, a lower and an upper bound, for the capacitive
 * reading and, on QCRX and QCRA sensors, the resistance reading. It also shows the live reading as
 * a fill percentage between those bounds. Bounds come from the latest live item (SetActualTo),
 * from spin editors (SpinEditValueChanged) or from a JSON file (ImportCalibration), and
 * SaveCalibration writes the whole model back to JSON. The radio-button command picks which
 * channel drives the level display, and SetUpperValue and SetLowerValue copy that channel's bounds
 * into the level view model. UpdateActualMeasurementValue must run at least once before
 * SetActualTo has anything to capture.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ControlSoftware.Models.Helper;
using ControlSoftware.Models.Sensor;
using ControlSoftware.Models.XCRX;
using ControlSoftware.Properties;
using DevExpress.Mvvm;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;
using Version = GALLANIX.Framework.Communication20.Protocol.ES2P.Models.Version;

namespace ControlSoftware.ViewModels.XCRX
{
    public class XCRXTwoPointCalibrationViewModel : ViewModelBase
    {
        #region ViewModel References

        /// <summary>
        /// Each service is looked up from the DevExpress service container every time the property
        /// is read.
        /// </summary>
        private IDialogService DialogService => this.GetService<IDialogService>();

        protected ISaveFileDialogService SaveFileDialogService => this.GetService<ISaveFileDialogService>();

        private IMessageBoxService MessageBoxService => this.GetService<IMessageBoxService>();

        protected IOpenFileDialogService OpenFileDialogService => this.GetService<IOpenFileDialogService>();

        private IDispatcherService DispatcherService => this.GetService<IDispatcherService>();

        #endregion

        #region Events

        public event EventHandler? ConnectionLost;

        public event EventHandler? ReloadSensorMetaDataEvent;

        #endregion

        #region Properties

        public bool SaveCalibrationIsEnabled
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public bool ImportCalibrationIsEnabled
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public UcLevelViewModel UcLevelView
        {
            get { return GetProperty(() => UcLevelView); }
            set { SetProperty(() => UcLevelView, value); }
        }

        /// <summary>
        /// Shows the raw reading in parentheses; UpdateActualMeasurementValue sets it.
        /// </summary>
        public string CurrentMeasurementValue
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public XCRXSTwoPointCalibrationModel CalibrationModel
        {
            get { return GetValue<XCRXSTwoPointCalibrationModel>(); }
            set { SetValue(value); }
        }

        public Visibility ResistanceVisibility
        {
            get { return GetValue<Visibility>(); }
            set { SetValue(value); }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Both fields stay null when the parameterless constructor is used. Import reads
        /// sensorType and save reads sensor.Name, so both commands need the sensor constructor.
        /// </summary>
        private readonly IXCRX_Base sensor;

        private readonly SensorTypeModel sensorType;
        /// <summary>
        /// The latest live item, kept so that SetActualTo can capture its readings.
        /// </summary>
        private XCRXMeasurementItem measurementValueItem;

        private enum ActualMeasurement
        {
            Capacitive = 0,
            Resistance = 1
        }

        private bool isCapacitiveAndResistance;
        /// <summary>
        /// Defaults to Capacitive (0) until RbCommand selects another channel.
        /// </summary>
        private ActualMeasurement actualMeasurement;

        #endregion

        #region Ctor

        public XCRXTwoPointCalibrationViewModel()
        {
            CalibrationModel = new XCRXSTwoPointCalibrationModel();
            UcLevelView = new UcLevelViewModel();
        }

        /// <summary>
        /// Dieser Konstruktor wird aufgerufen wenn der Sensor im GUI geöffnet wird.
        /// </summary>
        /// <param name="sensor"></param>
        /// <param name="sensorType"></param>
        public XCRXTwoPointCalibrationViewModel(IXCRX_Base sensor, SensorTypeModel sensorType)
            : this()
        {
            ArgumentNullException.ThrowIfNull(sensor, nameof(sensor));
            ArgumentNullException.ThrowIfNull(sensorType, nameof(sensorType));

            this.sensor = sensor;
            this.sensorType = sensorType;

            // The level view starts with the sensor type's capacitive minimum and maximum as its
            // bounds. The calibration bounds replace them the first time SetLowerValue or
            // SetUpperValue runs.
            UcLevelView = new UcLevelViewModel(sensorType.SensorType)
            {
                PercentageVisibility = Visibility.Visible,
                SensorUpper = XCRXConstants.GetMinMaxValues(sensorType.SensorType).RC_MediaInfoCapacitive_Max,
                SensorLower = XCRXConstants.GetMinMaxValues(sensorType.SensorType).RC_MediaInfoCapacitive_Min
            };

            // QCRX and QCRA show the resistance controls and LCRX hides them. Any other sensor
            // type stops construction with NotSupportedException.
            switch (sensorType.SensorType)
            {
                case SensorType.QCRX:
                    ResistanceVisibility = Visibility.Visible;
                    isCapacitiveAndResistance = true;
                    break;

                case SensorType.LCRX:
                    ResistanceVisibility = Visibility.Hidden;
                    isCapacitiveAndResistance = false;
                    break;

                case SensorType.QCRA:
                    ResistanceVisibility = Visibility.Visible;
                    isCapacitiveAndResistance = true;
                    break;

                default:
                    throw new NotSupportedException(sensorType.ToString());
            }

            FirmwareProtocolVersion versions = sensor.FirmwareProtocolVersion;
            Version hardwareVersion = sensor.HardwareVersion;

            // A new model replaces the one from the parameterless constructor and carries the
            // sensor's metadata. Protocol and firmware versions have four parts and the hardware
            // version has two. The bound values keep the model type's defaults.
            CalibrationModel = new XCRXSTwoPointCalibrationModel
            {
                SensorName = sensor.Name,
                SensorType = sensorType.SensorType,
                ProtocolVersion = versions.ProtocolVersion.GetVersion(VersionVersion.MajorMinorRevisionBuild),
                FirmwareVersion = versions.FirmwareVersion.GetVersion(VersionVersion.MajorMinorRevisionBuild),
                HardwareVersion = hardwareVersion.GetVersion(VersionVersion.MajorMinor),
                InterfaceVoltage = InterfaceVoltageTypeModel.GetInterfaceVoltageString(sensor.InterfaceVoltage),
                TransmissionType = sensor.TransmissionType.ToString(),
                Date = DateTime.Now
            };
        }

        #endregion

        #region Methods

        /// <summary>
        /// Copies the selected channel's upper bound into the level view, then refreshes the
        /// bindings of both the model and the level view.
        /// </summary>
        private void SetUpperValue()
        {
            if (actualMeasurement == ActualMeasurement.Capacitive)
            {
                UcLevelView.SensorUpper = CalibrationModel.CapacitiveUpperValue;
            }
            else if (actualMeasurement == ActualMeasurement.Resistance)
            {
                UcLevelView.SensorUpper = CalibrationModel.ResistanceUpperValue;
            }

            RaisePropertiesChanged(nameof(CalibrationModel), nameof(UcLevelView));
        }

        /// <summary>
        /// The lower-bound counterpart of SetUpperValue.
        /// </summary>
        private void SetLowerValue()
        {
            if (actualMeasurement == ActualMeasurement.Capacitive)
            {
                UcLevelView.SensorLower = CalibrationModel.CapacitiveLowerValue;
            }
            else if (actualMeasurement == ActualMeasurement.Resistance)
            {
                UcLevelView.SensorLower = CalibrationModel.ResistanceLowerValue;
            }

            RaisePropertiesChanged(nameof(CalibrationModel), nameof(UcLevelView));
        }

        #endregion

        #region Export/Import

        /// <summary>
        /// Kalibrierung importieren
        /// </summary>
        public ICommand ImportCalibration => new AsyncCommand(async () =>
        {
            // The property builds a new command on every read. Only the first selected file is
            // read. A null result becomes an exception and, like any read error, ends in the error
            // message box.
            try
            {
                OpenFileDialogService.Filter = I18N.OpenFileDialogServiceFilterJSON;
                OpenFileDialogService.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory ?? "";
                OpenFileDialogService.RestoreDirectory = true;
                OpenFileDialogService.FilterIndex = 1;

                if (OpenFileDialogService.ShowDialog())
                {
                    XCRXSTwoPointCalibrationModel? importedCalibrationModel =
                        ExportImportJsonFileHelperBase<XCRXSTwoPointCalibrationModel>.ReadFile(OpenFileDialogService.Files.First().GetFullName())
                        ?? throw new Exception("Error while reading calibration file.");

                    // A file for a different sensor type is rejected with a message, and the
                    // current bounds are left untouched.
                    if (importedCalibrationModel.SensorType != sensorType.SensorType)
                    {
                        MessageBoxService.ShowMessage(string.Format(I18N.LCPBSensorViewLevelTabImportConfWrongType, importedCalibrationModel.SensorType.ToString(), sensorType.SensorType.ToString()), "Error", MessageButton.OK, MessageIcon.Error);

                        return;
                    }

                    // Only the four bounds are taken over; the current sensor's name, versions and
                    // date stay as they are.
                    CalibrationModel.CapacitiveUpperValue = importedCalibrationModel.CapacitiveUpperValue;
                    CalibrationModel.CapacitiveLowerValue = importedCalibrationModel.CapacitiveLowerValue;
                    CalibrationModel.ResistanceUpperValue = importedCalibrationModel.ResistanceUpperValue;
                    CalibrationModel.ResistanceLowerValue = importedCalibrationModel.ResistanceLowerValue;
                    
                    // Refreshes the level view so it uses the imported bounds for the selected
                    // channel.
                    SetLowerValue();
                    SetUpperValue();
                }
            }
            catch (Exception ex)
            {
                MessageBoxService.ShowMessage(I18N.ImportConfErrorMessage + "\r\n\r\n" + ex.Message, "Error", MessageButton.OK, MessageIcon.Error);
            }
        });

        /// <summary>
        /// Kalibrierung speichern.
        /// Es öffnet sich ein Dialog, in dem man die Datei angeben kann.
        /// Die Kalibrierung wird dann auf der Festplatte gespeichert.
        /// </summary>
        public ICommand SaveCalibration => new AsyncCommand(async () =>
        {
            #region Saving ...

            try
            {
                SaveFileDialogService.Filter = I18N.SaveFileDialogServiceFilterJSON;
                SaveFileDialogService.DefaultExt = I18N.SaveFileDialogServiceDefaultExtJSON;
                SaveFileDialogService.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory ?? "";
                SaveFileDialogService.RestoreDirectory = true;
                // Example: for a sensor named S1, the default name ends in
                // S1_Fill_Level_Simulation followed directly, with no separator, by the current
                // time in yyyy-MM-dd-HH-mm-ss form.
                SaveFileDialogService.DefaultFileName = $"GALLANIX_{sensor.Name}_Fill_Level_Simulation" + $"{DateTime.Now:yyyy-MM-dd-HH-mm-ss}";
                SaveFileDialogService.FilterIndex = 1;
                
                if (SaveFileDialogService.ShowDialog())
                {
                    string filename = SaveFileDialogService.GetFullFileName();
                    // The date is stamped at save time, so the written file carries the moment it
                    // was saved.
                    CalibrationModel.Date = DateTime.Now;

                    ExportImportJsonFileHelperBase<XCRXSTwoPointCalibrationModel>.GenerateFile(filename, CalibrationModel);
                }
            }
            catch (Exception ex)
            {
                MessageBoxService.ShowMessage(I18N.ImportConfErrorMessage + "\r\n\r\n" + ex.Message, "Error", MessageButton.OK, MessageIcon.Error);
            }

            #endregion
        });

        #endregion

        #region Commands

        public ICommand SetActualTo => new DelegateCommand<object>((s) =>
        {
            // The command parameter must be the clicked button. Nothing happens without a button
            // or before the first live item arrives. The button name chooses upper or lower, and
            // any other name throws.
            if (s is SimpleButton button && measurementValueItem is not null)
            {
                if (button.Name == "setActualUpper")
                {
                    // Both channels are captured at once, whichever one is selected.
                    // Convert.ToInt64 rounds to the nearest integer with halves going to even:
                    // 12.5 becomes 12 and 13.5 becomes 14.
                    CalibrationModel.CapacitiveUpperValue = Convert.ToInt64(measurementValueItem.OutputValue.Capacitive);
                    CalibrationModel.ResistanceUpperValue = Convert.ToInt64(measurementValueItem.OutputValue.Resistance);
                    SetUpperValue();
                }
                else if (button.Name == "setActualLower")
                {
                    CalibrationModel.CapacitiveLowerValue = Convert.ToInt64(measurementValueItem.OutputValue.Capacitive);
                    CalibrationModel.ResistanceLowerValue = Convert.ToInt64(measurementValueItem.OutputValue.Resistance);
                    SetLowerValue();
                }

                else
                {
                    throw new NotImplementedException();
                }
            }
        });

        public ICommand SpinEditValueChanged => new DelegateCommand<object>((s) =>
        {
            // The editor's Name selects which of the four bounds takes its value, rounded to a
            // whole number; an unknown name throws. Both level bounds are refreshed afterwards,
            // because the changed bound may belong to either side or either channel.
            if (s is SpinEdit spinEdit)
            {
                if (spinEdit.Name == "spinUpperC")
                {
                    CalibrationModel.CapacitiveUpperValue = Convert.ToInt64(spinEdit.Value);
                }
                else if (spinEdit.Name == "spinLowerC")
                {
                    CalibrationModel.CapacitiveLowerValue = Convert.ToInt64(spinEdit.Value);
                }
                else if (spinEdit.Name == "spinUpperR")
                {
                    CalibrationModel.ResistanceUpperValue = Convert.ToInt64(spinEdit.Value);
                }
                else if (spinEdit.Name == "spinLowerR")
                {
                    CalibrationModel.ResistanceLowerValue = Convert.ToInt64(spinEdit.Value);
                }
                else
                {
                    throw new NotImplementedException();
                }

                SetLowerValue();
                SetUpperValue();
            }
        });

        /// <summary>
        /// Enables or disables saving and importing together.
        /// </summary>
        public void EnableButtons(bool isEnabled)
        {
            SaveCalibrationIsEnabled = isEnabled;
            ImportCalibrationIsEnabled = isEnabled;

            RaisePropertiesChanged(nameof(SaveCalibrationIsEnabled), nameof(ImportCalibrationIsEnabled));
        }

        /// <summary>
        /// Selects the channel by radio-button name and refreshes both level bounds. Names other
        /// than rbCapa and rbRes change nothing.
        /// </summary>
        public ICommand<string> RbCommand => new DelegateCommand<string>((s) =>
        {

            if (s == "rbCapa")
            {
                actualMeasurement = ActualMeasurement.Capacitive;
                SetLowerValue();
                SetUpperValue();
            }

            if (s == "rbRes")
            {
                actualMeasurement = ActualMeasurement.Resistance;
                SetLowerValue();
                SetUpperValue();
            }
        });

        /// <summary>
        /// A null item is ignored, and the previously captured item is kept.
        /// </summary>
        public void UpdateActualMeasurementValue(XCRXMeasurementItem? measurementValue)
        {
            if (measurementValue is not null)
            {
                measurementValueItem = measurementValue;

                float actual = 0;
                float lower = 0;
                float upper = 0;
                float range = 0;
                float percentageOfLiquidLevel;

                // Capacitive:
                if (actualMeasurement == ActualMeasurement.Capacitive)
                {
                    actual = measurementValue.OutputValue.Capacitive;
                    lower = CalibrationModel.CapacitiveLowerValue;
                    upper = CalibrationModel.CapacitiveUpperValue;
                    
                }

                // Resistance:
                else if (actualMeasurement == ActualMeasurement.Resistance)
                {
                    actual = measurementValue.OutputValue.Resistance;
                    lower = CalibrationModel.ResistanceLowerValue;
                    upper = CalibrationModel.ResistanceUpperValue;
                }

                // The range may be negative when the bounds are swapped. The formula below still
                // maps lower to 0 % and upper to 100 %: for example, lower 300, upper 100 and
                // actual 250 give 25 %.
                range = upper - lower;

                // Avoid division by zero (or near zero)
                if (Math.Abs(range) < 1e-6f)
                {
                    percentageOfLiquidLevel = 0f;
                }
                else
                {
                    // Equivalent to (actual - lower) / range * 100. Example: lower 100, upper 300
                    // and actual 250 give (100 - 250) / 200 = -0.75, which times -1 times 100 is
                    // 75 %. Readings outside the bounds are not clamped: actual 350 gives 125 %.
                    percentageOfLiquidLevel = ((lower - actual) / range) * -1f * 100;
                }

                // The int cast truncates toward zero, so 74.9 % becomes 74.
                UcLevelView.SetPercentageLiquidHeight((int)percentageOfLiquidLevel);
                CurrentMeasurementValue = $"({actual})";
                RaisePropertiesChanged(nameof(UcLevelView), nameof(CurrentMeasurementValue));
            }
        }

        #endregion
    }
}
