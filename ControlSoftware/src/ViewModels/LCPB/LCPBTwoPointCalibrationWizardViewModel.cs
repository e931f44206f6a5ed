/*
 * Runs a five-page two-point calibration wizard for an LCPB sensor. The sensor constructor copies
 * the sensor's identity into a display model and a PwmTwoPointCalibrationModel, builds the pages
 * and subscribes to their events. The lower and upper calibration pages raise events that store 20
 * output readings each in the model. Next and Back pass the model's two averages to the page about
 * to be shown. The final page's Export writes the model to a JSON file, and its Save writes the
 * measurement mode and the averaged lower and upper values to the sensor as a PWM limit.
 */
using ControlSoftware.Helper;
using ControlSoftware.Models.Helper;
using ControlSoftware.Models.LCPB;
using ControlSoftware.Models.Sensor;
using DevExpress.Mvvm;
using DevExpress.Xpf.Controls;
using DevExpress.Xpf.Core;
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using GALLANIX.Framework.Communication20.Interface;

namespace ControlSoftware.ViewModels.LCPB
{
    public class LCPBTwoPointCalibrationWizardViewModel : ViewModelBase
    {
        #region Types

        /// <summary>
        /// Chosen by the caller and handed on to the final page's constructor.
        /// </summary>
        public enum CalibrationType
        {
            PWM,
            Measurement
        }

        #endregion

        #region Members
        /// <summary>
        /// Each of these getters resolves the service again through the DevExpress service
        /// container on every access; nothing is cached in this class.
        /// </summary>
        protected DevExpress.Mvvm.ISaveFileDialogService SaveFileDialogService { get => GetService<ISaveFileDialogService>(); }

        protected DevExpress.Mvvm.IMessageBoxService MessageBoxService { get => GetService<IMessageBoxService>(); }

        protected DevExpress.Mvvm.ICurrentDialogService CurrentDialogService { get => GetService<ICurrentDialogService>(); }

        public IDispatcherService DispatcherService { get => GetService<IDispatcherService>(); }

        /// <summary>
        /// Cleared while a lower or upper measurement run is in progress and set again when the run
        /// ends, whether it succeeded or threw.
        /// </summary>
        public bool WizardIsEnabled
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public ObservableCollection<TwoPointPageViewModel> Pages
        {
            get => GetValue<ObservableCollection<TwoPointPageViewModel>>();
            set => SetValue(value);
        }

        /// <summary>
        /// Computed again on every read, so it reflects whatever lower readings the model holds at
        /// that moment.
        /// </summary>
        public string LowerValue => calibrationModel.LowerAverageByMode().ToString();

        /// <summary>
        /// Joins the capaTEC2 readings, then a line break, then the capaTEC4 readings, using each
        /// ValueModel's ToString. With no readings taken yet, both joins are empty and the result
        /// is just the separator "\r\n, ".
        /// </summary>
        public string LowerMeasurementValues => 
            string.Join(", ", calibrationModel.LowerValues.MeasuredValuescapaTEC2.ToList()) +
            "\r\n, " +
            string.Join(", ", calibrationModel.LowerValues.MeasuredValuescapaTEC4.ToList());

        public string UpperValue => calibrationModel.UpperAverageByMode().ToString();

        /// <summary>
        /// Same layout as LowerMeasurementValues, built from the upper readings.
        /// </summary>
        public string UpperMeasurementValues =>
            string.Join(", ", calibrationModel.UpperValues.MeasuredValuescapaTEC2.ToList()) +
            "\r\n, " +
            string.Join(", ", calibrationModel.UpperValues.MeasuredValuescapaTEC4.ToList());

        public UcSensorDataViewModel SensorData
        {
            get => GetValue<UcSensorDataViewModel>();
            set => SetValue(value);
        }

        #endregion

        #region Commands

        /// <summary>
        /// The command parameter must be the Wizard control. Its SelectedIndex still points at the
        /// page being left, so SelectedIndex + 1 is the page being entered. That page gets Next and
        /// the current averages, and the final page also receives the sensor data and the text of
        /// both measurement sets.
        /// </summary>
        public ICommand NextCommand
        {
            get => new DevExpress.Mvvm.DelegateCommand<object>(s =>
            {
                Wizard wizard = (Wizard)s;
                // On the last page SelectedIndex + 1 is past the end of Items, and the indexer
                // throws.
                TwoPointPageViewModel model = (TwoPointPageViewModel)wizard.Items[wizard.SelectedIndex + 1];
                model.Next(sensorType);
                model.SetLevelData(calibrationModel.LowerAverageByMode(), calibrationModel.UpperAverageByMode());

                // Type identifies the final page, and the pattern match gives the typed reference
                // needed for its extra properties.
                if (model.Type == TwoPointPageTypes.CalFin)
                {
                    if (model is CalFinViewModel calFinPage)
                    {
                        calFinPage.SensorData = this.SensorData;
                        calFinPage.LowerValue = calibrationModel.LowerAverageByMode().ToString();
                        calFinPage.LowerMeasurementValues = LowerMeasurementValues;
                        calFinPage.UpperValue = calibrationModel.UpperAverageByMode().ToString();
                        calFinPage.UpperMeasurementValues = UpperMeasurementValues;
                    }
                }
            });
        }

        /// <summary>
        /// Mirrors NextCommand: SelectedIndex - 1 is the page being returned to. That page
        /// re-enters through Back and receives the current averages.
        /// </summary>
        public ICommand BackCommand
        {
            get => new DevExpress.Mvvm.DelegateCommand<object>(s =>
            {
                Wizard wizard = (Wizard)s;
                TwoPointPageViewModel model = (TwoPointPageViewModel)wizard.Items[wizard.SelectedIndex - 1];
                model.Back(sensorType);
                model.SetLevelData(calibrationModel.LowerAverageByMode(), calibrationModel.UpperAverageByMode());
            });
        }

        /// <summary>
        /// Prepares the save dialog with a JSON filter and a default file name that carries a
        /// timestamp down to the second. It then serialises the whole calibration model to the
        /// chosen path. The model's Date is stamped at export time, so the file records when it was
        /// written. Any exception, from the dialog or the write, is shown in an error box instead
        /// of propagating.
        /// </summary>
        public void Export()
        {
            try
            {
                SaveFileDialogService.Filter = Properties.I18N.SaveFileDialogServiceFilterJSON;
                SaveFileDialogService.DefaultExt = Properties.I18N.SaveFileDialogServiceDefaultExtJSON;
                SaveFileDialogService.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory ?? "";
                SaveFileDialogService.RestoreDirectory = true;
                SaveFileDialogService.DefaultFileName = $"GALLANIX_capaTEC_PWM_Limits_{DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss")}";
                SaveFileDialogService.FilterIndex = 1;

                // ShowDialog returns bool?, so "is true" treats both false and null as a cancel,
                // and nothing is written.
                if (SaveFileDialogService.ShowDialog() is true)
                {
                    string path = SaveFileDialogService.GetFullFileName();
                    calibrationModel.Date = DateTime.Now;
                    ExportImportJsonFileHelperBase<PwmTwoPointCalibrationModel>.GenerateFile(path, calibrationModel);
                    MessageBoxService.ShowMessage(Properties.I18N.LCPBPwmCalibrationWizardViewModelExportConfOk, "Success", DevExpress.Mvvm.MessageButton.OK, DevExpress.Mvvm.MessageIcon.Information);
                }
            }
            catch (Exception ex)
            {
                MessageBoxService.ShowMessage(Properties.I18N.LCPBPwmCalibrationWizardViewModelSaveConfError + "\r\n\r\n" + ex.Message, "Error", DevExpress.Mvvm.MessageButton.OK, DevExpress.Mvvm.MessageIcon.Error);
            }
        }

        /// <summary>
        /// Runs on a thread-pool task and returns to its caller at once. The measurement mode is
        /// written first and the PWM limit from the two averages second. If the first write throws,
        /// the second is skipped and the error box is shown. Message boxes go through
        /// DispatcherService so they are shown on the UI thread.
        /// </summary>
        public void Save()
        {
            Task.Run(async () =>
            {
                try
                {
                    await sensor.SetMeasurementModeAsync(new MeasurementModeModel(calibrationModel.MeasurementMode));
                    await sensor.SetPwmLimitAsync(new PwmLimitModel
                    {
                        Lower = calibrationModel.LowerAverageByMode(),
                        Upper = calibrationModel.UpperAverageByMode()
                    });
                    DispatcherService.Invoke(() =>
                    {
                        MessageBoxService.ShowMessage(Properties.I18N.LCPBPwmCalibrationWizardViewModelSaveConfOk, "Success", DevExpress.Mvvm.MessageButton.OK, DevExpress.Mvvm.MessageIcon.Information);
                    });
                }
                catch (Exception ex)
                {
                    DispatcherService.Invoke(() =>
                    {
                        MessageBoxService.ShowMessage(Properties.I18N.LCPBPwmCalibrationWizardViewModelSaveConfError + "\r\n\r\n" + ex.Message, "Error", DevExpress.Mvvm.MessageButton.OK, DevExpress.Mvvm.MessageIcon.Error);
                    });
                }
            });
        }

        /// <summary>
        /// Cancel and Finish behave the same way: both only disconnect, and only when the wizard
        /// was created as standalone.
        /// </summary>
        public ICommand CancelCommand
        {
            get => new DevExpress.Mvvm.DelegateCommand(() =>
            {
                Disconnect(isStandAloneWizard);
            });
        }

        public ICommand FinishCommand
        {
            get => new DevExpress.Mvvm.DelegateCommand(() =>
            {
                Disconnect(isStandAloneWizard);
            });
        }

        /// <summary>
        /// Keeps the Wizard control passed as the command parameter in the wizard field.
        /// </summary>
        public ICommand LoadedCommand
        {
            get => new DevExpress.Mvvm.DelegateCommand<object>(w =>
            {
                wizard = (Wizard)w;
            });
        }

        #endregion

        #region Internal

        private Wizard? wizard;

        /// <summary>
        /// Snapshot of the sensor's mode taken at construction. It feeds the sensor data display
        /// and the model's initial mode.
        /// </summary>
        private readonly MeasurementModeModel measurementMode;
        private readonly ILCPBBase sensor;
        private readonly bool isStandAloneWizard;

        /// <summary>
        /// The sensor constructor replaces this instance with a model filled from the sensor. The
        /// initializer only matters for the parameterless constructor.
        /// </summary>
        private readonly PwmTwoPointCalibrationModel calibrationModel = new PwmTwoPointCalibrationModel();

        /// <summary>
        /// Notified from the sensor's ConnectionLostEvent, with this view model as the argument.
        /// </summary>
        public ConnectionLostHandler ConnectionLostHandler = new ConnectionLostHandler();

        private LevelTimerModel lowerLevelTimerModel;
        private LevelTimerModel upperLevelTimerModel;
        private CalStepViewModel lowerCalStepViewModel;
        private CalStepViewModel upperCalStepViewModel;
        private CalFinViewModel calFinViewModel;

        /// <summary>
        /// Stays NA with the parameterless constructor. Otherwise it is read from the sensor and
        /// passed to every page's Next and Back.
        /// </summary>
        private SensorType sensorType = SensorType.NA;
        private CalibrationType calibrationType;

        #endregion

        #region Constructors

        /// <summary>
        /// Builds no pages and leaves sensor null, so Save, the measurements and Disconnect need
        /// the sensor constructor.
        /// </summary>
        public LCPBTwoPointCalibrationWizardViewModel()
        {

        }

        /// <summary>
        /// Rejects a null sensor, then reads each sensor property once into locals so the display
        /// model and the calibration model get identical values. All pages share one
        /// UcLevelViewModel, so level data set through any page is visible on every page.
        /// </summary>
        public LCPBTwoPointCalibrationWizardViewModel(ILCPBBase sensor, bool isStandAloneWizard, CalibrationType calibrationType) : this()
        {
            ArgumentNullException.ThrowIfNull(sensor, nameof(sensor));

            this.sensor = sensor;
            this.isStandAloneWizard = isStandAloneWizard;
            this.calibrationType = calibrationType;

            // Init Sensor properties
            this.WizardIsEnabled = true;
            string name = sensor.Name;
            SensorTypeModel sensorTypeModel = sensor.SensorType;
            sensorType = sensorTypeModel.SensorType;
            var fpv = sensor.FirmwareProtocolVersion;
            GALLANIX.Framework.Communication20.Protocol.ES2P.Models.Version hv = sensor.HardwareVersion;
            measurementMode = sensor.MeasurementMode;
            InterfaceVoltage interfaceVoltage = sensor.InterfaceVoltage;
            TransmissionType transmissionType = sensor.TransmissionType;

            SensorData = new UcSensorDataViewModel
            {
                SensorName = name,
                SensorType = sensorTypeModel.SensorType,
                ProtocolVersion = fpv.ProtocolVersion.GetVersion(),
                FirmwareVersion = fpv.FirmwareVersion.GetVersion(),
                HardwareVersion = hv.GetVersion(VersionVersion.MajorMinorRevisionBuild),
                MeasurementMode = measurementMode.Name(),
                InterfaceVoltage = InterfaceVoltageTypeModel.GetInterfaceVoltageString(interfaceVoltage),
                TransmissionType = transmissionType.ToString()
            };

            // Init CalibrationModel
            this.calibrationModel = new PwmTwoPointCalibrationModel
            {
                SensorName = name,
                SensorType = sensorTypeModel.SensorType,
                ProtocolVersion = fpv.ProtocolVersion.GetVersion(),
                FirmwareVersion = fpv.FirmwareVersion.GetVersion(),
                HardwareVersion = hv.GetVersion(VersionVersion.MajorMinorRevisionBuild),
                MeasurementMode = measurementMode.MeasurementMode,
                InterfaceVoltage = InterfaceVoltageTypeModel.GetInterfaceVoltageString(interfaceVoltage),
                TransmissionType = transmissionType.ToString(),
                Date = DateTime.Now
            };

            RaisePropertiesChanged(nameof(WizardIsEnabled), nameof(SensorData));

            #region Pages

            UcLevelViewModel ucLevelViewModel = new UcLevelViewModel(sensorType);

            // STEP 1
            lowerLevelTimerModel = new LevelTimerModel(
                "STEP 1 - Lower info",
                Properties.I18N.LCPBPwmCalibrationWizardViewModelStep1,
                TwoPointPageTypes.LevelTimer1,
                ucLevelViewModel);

            // STEP 2
            lowerCalStepViewModel = new CalStepViewModel(
                "STEP 2 - Lower cal",
                Properties.I18N.LCPBPwmCalibrationWizardViewModelStep2,
                TwoPointPageTypes.LowerCal,
                ucLevelViewModel);

            // STEP 3
            upperLevelTimerModel = new LevelTimerModel(
                "STEP 3 - Upper info",
                Properties.I18N.LCPBPwmCalibrationWizardViewModelStep3,
                TwoPointPageTypes.LevelTimer2,
                ucLevelViewModel);

            // STEP 4
            upperCalStepViewModel = new CalStepViewModel(
                "STEP 4 - Upper cal",
                Properties.I18N.LCPBPwmCalibrationWizardViewModelStep4,
                TwoPointPageTypes.UpperCal,
                ucLevelViewModel);

            // Also sets the upper page's mode, so the upper step starts from the mode chosen for
            // the lower step. If the run throws, the page is marked as errored and the previous
            // lower readings stay in the model, because the assignment happens only after the
            // readings complete.
            lowerCalStepViewModel.GetLowerValues += async (mode) => 
            {
                calibrationModel.MeasurementMode = mode;
                upperCalStepViewModel.MeasurementMode = mode;
                try
                {
                    await GetLowerValuesAsync();
                }
                catch
                {
                    lowerCalStepViewModel.SetCalStateError();
                    return;
                }
                lowerCalStepViewModel.SetCalStateOk();
                lowerCalStepViewModel.SetLevelData(calibrationModel.LowerAverageByMode(), calibrationModel.UpperAverageByMode());
            };

            // GetUpperValuesAsync does not write the mode to the sensor. The upper readings are
            // therefore taken in whatever mode the lower step wrote, even though the model records
            // the mode given here.
            upperCalStepViewModel.GetUpperValues += async (mode) => 
            {
                calibrationModel.MeasurementMode = mode;
                try
                {
                    await GetUpperValuesAsync();
                }
                catch
                {
                    upperCalStepViewModel.SetCalStateError();
                    return;
                }
                upperCalStepViewModel.SetCalStateOk();
                upperCalStepViewModel.SetLevelData(calibrationModel.LowerAverageByMode(), calibrationModel.UpperAverageByMode());
            };

            // STEP 5
            calFinViewModel = new CalFinViewModel(
                "STEP 5 - Complete",
                "",
                TwoPointPageTypes.CalFin,
                ucLevelViewModel,
                calibrationType);

            // Export and Save on the final page are forwarded to the methods of this class.
            calFinViewModel.Export += (s, e) =>
            {
                Export();
            };

            calFinViewModel.Save += (s, e) =>
            {
                Save();
            };

            // This order is the wizard order, and NextCommand and BackCommand find pages by
            // position in it: lower info, lower calibration, upper info, upper calibration,
            // finish.
            Pages = new ObservableCollection<TwoPointPageViewModel>()
            {
                this.lowerLevelTimerModel,
                this.lowerCalStepViewModel,
                this.upperLevelTimerModel,
                this.upperCalStepViewModel,
                this.calFinViewModel
            };

            // Enters the first page directly, since no Next command leads into it; this starts its
            // fill timer.
            lowerLevelTimerModel.Next(sensorType);
            #endregion

            #region Events

            // Notifies the handler, then disables the four step pages; the final page is left as
            // it is. Any exception from disabling is swallowed, so the event handler itself does
            // not throw.
            this.sensor.ConnectionLostEvent += () =>
            {
                this.ConnectionLostHandler.OnConnectionLost(this);

                try
                {
                    this.lowerLevelTimerModel.DisableAll();
                    this.upperLevelTimerModel.DisableAll();
                    this.lowerCalStepViewModel.DisableAll();
                    this.upperCalStepViewModel.DisableAll();
                }
                catch { }
            };

            #endregion
        }

        /// <summary>
        /// Disconnecting is started on a task and not awaited, so the command returns before the
        /// sensor is disconnected.
        /// </summary>
        private void Disconnect(bool isStandAloneWizard)
        {
            if (isStandAloneWizard)
            {
                Task.Run(async () =>
                {
                    await sensor.DisconnectAsync();
                });
            }
        }

        #endregion

        #region Measurement

        /// <summary>
        /// Shows a wait indicator, disables the wizard, writes the chosen mode to the sensor, then
        /// stores 20 readings as the lower values. The finally block re-enables the wizard and
        /// closes every splash screen even when a step throws, and the exception then reaches the
        /// page's event handler.
        /// </summary>
        private async Task GetLowerValuesAsync()
        {
            SplashScreenManager waitIndicator = SplashScreenManager.CreateWaitIndicator(); 
            waitIndicator.Show(null, WindowStartupLocation.CenterOwner, true, InputBlockMode.None, 700);
            WizardIsEnabled = false;
            try
            {
                await sensor.SetMeasurementModeAsync(new MeasurementModeModel(calibrationModel.MeasurementMode));
                calibrationModel.LowerValues = await GetMeasurementValuesAsync();
            }
            finally
            {
                WizardIsEnabled = true;
                SplashScreenManager.CloseAll();
            }
        }
        
        /// <summary>
        /// Same flow as GetLowerValuesAsync, but without writing the measurement mode to the
        /// sensor.
        /// </summary>
        private async Task GetUpperValuesAsync()
        {
            SplashScreenManager waitIndicator = SplashScreenManager.CreateWaitIndicator();
            waitIndicator.Show(null, WindowStartupLocation.CenterOwner, true, InputBlockMode.None, 700);
            WizardIsEnabled = false;
            try
            {
                calibrationModel.UpperValues = await GetMeasurementValuesAsync();
            }
            finally
            {
                WizardIsEnabled = true;
                SplashScreenManager.CloseAll();
            }
        }

        /// <summary>
        /// Runs the read loop on a thread-pool task. Raw and compensated values for both channels
        /// are added in read order. On failure the message is shown through the dispatcher and the
        /// exception is rethrown, so the partial readings are dropped and the caller sees the error
        /// too.
        /// </summary>
        private async Task<MeasurementValueModel> GetMeasurementValuesAsync()
        {
            return await Task.Run<MeasurementValueModel>(async () =>
            {
                try
                {
                    MeasurementValueModel measurementModel = new MeasurementValueModel();
                    // Each of the 20 reads is followed by a 200 ms pause, including the last one,
                    // so a run takes at least 20 × 200 = 4000 ms plus the read time.
                    for (int i = 0; i < 20; i++)
                    {
                        #region Wait

                        LCPB_OutputValue value = await sensor.ReadOutputValueAsync<LCPB_OutputValue>();
                        measurementModel.MeasuredValuescapaTEC2.Add(new ValueModel
                        {
                            RValue = value.capaTEC2.Raw,
                            CValue = value.capaTEC2.Compensated
                        });
                        measurementModel.MeasuredValuescapaTEC4.Add(new ValueModel
                        {
                            RValue = value.capaTEC4.Raw,
                            CValue = value.capaTEC4.Compensated
                        });
                        await Task.Delay(200);

                        #endregion
                    }
                    return measurementModel;
                }
                catch (Exception ex)
                {
                    DispatcherService.Invoke(() =>
                    {
                        MessageBoxService.ShowMessage(ex.Message, "Error", DevExpress.Mvvm.MessageButton.OK, DevExpress.Mvvm.MessageIcon.Error);
                    });
                    throw;
                }
            });
        }

        #endregion
    }
}
