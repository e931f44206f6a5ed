/*
 * Runs a four-page one-point calibration wizard for an LCPB sensor, with start, setup, calibration
 * and finish pages. The constructor builds an OnePointCalibrationModel and wires the pages to it.
 * The setup page's values are stored in LCPBCalibrationValueTempStore under the sensor number and
 * calibration type. Starting the calibration page runs the model's calibration, then on the UI
 * context marks that page finished and puts the model's JSON on the finish page. Model messages
 * feed the calibration step log, and a lost connection disables every page. Next and Back act on
 * the page next to the wizard's current one, and Cancel and Finish disconnect only a stand-alone
 * wizard.
 */
using ControlSoftware.Helper;
using ControlSoftware.Models;
using ControlSoftware.Models.Helper;
using ControlSoftware.Models.LCPB;
using ControlSoftware.Models.Sensor;
using DevExpress.Mvvm;
using DevExpress.Xpf.Controls;
using DevExpress.Xpf.Core;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace ControlSoftware.ViewModels.LCPB;

public class LCPBOnePointCalibrationWizardViewModel : ViewModelBase
{
    private readonly ILCPBBase sensor;
    /// <summary>
    /// When true, Cancel and Finish disconnect the sensor.
    /// </summary>
    private readonly bool isStandAloneWizard;
    private OnePointCalibrationModel? calibrationModel;
    private Wizard wizard;
    private CalibrationType calibrationType;
    private OnePointStartModel onePointStartModel;
    private OnePointSetupModel onePointSetupModel;
    private OnePointCalModel onePointCalModel;
    private OnePointCalFinModel onePointCalFinModel;

    protected ISaveFileDialogService? SaveFileDialogService => GetService<ISaveFileDialogService>();

    protected IMessageBoxService? MessageBoxService => GetService<IMessageBoxService>();

    protected ICurrentDialogService? CurrentDialogService => GetService<ICurrentDialogService>();

    public IDispatcherService? DispatcherService => GetService<IDispatcherService>();

    public bool WizardIsEnabled
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    public ObservableCollection<OnePointPageViewModel> Pages
    {
        get => GetValue<ObservableCollection<OnePointPageViewModel>>();
        set => SetValue(value);
    }

    /// <summary>
    /// Joins the capaTEC2 values, then a line break followed by ", ", then the capaTEC4 values; for
    /// example, [1, 2] and [3] give "1, 2\r\n, 3".
    /// </summary>
    public string MeasurementValues
    {
        get
        {
            if (calibrationModel != null)
            {
                return string.Join(", ", calibrationModel.MeasurementValues.MeasuredValuescapaTEC2.ToList()) +
               "\r\n, " + string.Join(", ", calibrationModel.MeasurementValues.MeasuredValuescapaTEC4.ToList());
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Called with this view model when the sensor reports a lost connection, before the pages are
    /// disabled.
    /// </summary>
    public ConnectionLostHandler ConnectionLostHandler = new();

    public LCPBOnePointCalibrationWizardViewModel()
    {

    }

    public LCPBOnePointCalibrationWizardViewModel(ILCPBBase sensor, bool isStandAloneWizard, CalibrationType calibrationType)
        : this()
    {
        ArgumentNullException.ThrowIfNull(sensor, nameof(sensor));

        this.sensor = sensor;
        this.isStandAloneWizard = isStandAloneWizard;
        this.calibrationType = calibrationType;
        WizardIsEnabled = true;

        _ = this.sensor.Name;
        _ = this.sensor.SensorType;

        //Init Model
        calibrationModel = new OnePointCalibrationModel(sensor, calibrationType);
        //SensorDataViewModel
        var sensorDataViewModel = new UcSensorDataViewModel
        {
            SensorName = calibrationModel.SensorName,
            SensorType = calibrationModel.SensorType,
            ProtocolVersion = calibrationModel.ProtocolVersion,
            FirmwareVersion = calibrationModel.FirmwareVersion,
            HardwareVersion = calibrationModel.HardwareVersion,
            MeasurementMode = calibrationModel.MeasurementMode.ToString(),
            InterfaceVoltage = calibrationModel.InterfaceVoltage,
            TransmissionType = calibrationModel.TransmissionType
        };

        onePointStartModel = new OnePointStartModel(this.calibrationType);
        // The setup page's values come from the temp store for this sensor number and calibration
        // type, with the model's current values passed as the fallback.
        onePointSetupModel = new OnePointSetupModel(sensor.SensorNo, this.calibrationType, calibrationModel.DefaultCalConstants)
        {
            LCPB_CalibrationModel = LCPBCalibrationValueTempStore.GetOrAdd(sensor.SensorNo, this.calibrationType, calibrationModel.CalibrationValuesModel)
        };
        // A reset writes the model's reset values into the store under the same key.
        onePointSetupModel.ResetValues += _ => LCPBCalibrationValueTempStore.AddOrUpdate(sensor.SensorNo, this.calibrationType, calibrationModel.ResetCalibrationValues());
        onePointCalModel = new OnePointCalModel(this.calibrationType, calibrationModel.DefaultCalConstants);
        onePointCalFinModel = new OnePointCalFinModel(this.calibrationType)
        {
            SensorData = sensorDataViewModel
        };
        // The finish page's Export request opens the JSON save dialog below.
        onePointCalFinModel.Export += (_, _) => Export();

        // The page order has to match the wizard's item indices, because Next and Back step by
        // SelectedIndex plus or minus one.
        Pages = new ObservableCollection<OnePointPageViewModel>
       {
            onePointStartModel,
            onePointSetupModel,
            onePointCalModel,
            onePointCalFinModel,
       };

        onePointStartModel.Next();
        // The continuation runs whether the calibration succeeded or faulted. Reading t.Exception
        // marks any exception as observed, and FromCurrentSynchronizationContext, taken when the
        // event fires, puts the page updates on that thread.
        onePointCalModel.StartCalibration += (_, _) => StartCalibrationAsync().ContinueWith(t =>
        {
            var _ = t.Exception;

            onePointCalModel.CalFin();
            // The JSON result is produced even after a failed calibration, so it reflects whatever
            // state the model is in.
            onePointCalFinModel.CalibrationResult = ExportImportJsonFileHelperBase<OnePointCalibrationModel>.CreateJsonStringFromModel(calibrationModel);
        }, TaskScheduler.FromCurrentSynchronizationContext());
        calibrationModel.MessageRaised += (s, e) => onePointCalModel.WriteCalSteps(e);
        // Runs the connection-lost handler first, then disables all four pages; any exception from
        // disabling is swallowed so the remaining work in the handler cannot stop it.
        this.sensor.ConnectionLostEvent += () =>
        {
            ConnectionLostHandler.OnConnectionLost(this);
            try
            {
                onePointStartModel.DisableAll();
                onePointSetupModel.DisableAll();
                onePointCalModel.DisableAll();
                onePointCalFinModel.DisableAll();
            }
            catch { }
        };
    }

    /// <summary>
    /// Configures the save dialog on each call, with filter index 1 selecting the JSON entry, and
    /// writes the file only if a model exists and the user confirms; any exception becomes an error
    /// box.
    /// </summary>
    public void Export()
    {
        try
        {
            SaveFileDialogService!.Filter = Properties.I18N.SaveFileDialogServiceFilterJSON;
            SaveFileDialogService.DefaultExt = Properties.I18N.SaveFileDialogServiceDefaultExtJSON;
            SaveFileDialogService.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory ?? "";
            SaveFileDialogService.RestoreDirectory = true;
            SaveFileDialogService.DefaultFileName = $"GALLANIX_capaTEC_One_Point_Calibration{DateTime.Now:yyyy-MM-dd-HH-mm-ss}";
            SaveFileDialogService.FilterIndex = 1; //Json
            if (calibrationModel != null && SaveFileDialogService.ShowDialog() == true)
            {
                ExportImportJsonFileHelperBase<OnePointCalibrationModel>.GenerateFile(SaveFileDialogService.GetFullFileName(), calibrationModel);
                MessageBoxService!.ShowMessage(Properties.I18N.LCPBOnePointCalibrationWizardViewModelExportCalOk,
                    "Success", MessageButton.OK, MessageIcon.Information);
            }
        }
        catch (Exception ex)
        {
            MessageBoxService!.ShowMessage(Properties.I18N.LCPBOnePointCalibrationWizardViewModelExportCalError + "\r\n\r\n" + ex.Message,
                    "Error", MessageButton.OK, MessageIcon.Error);
        }
    }

    private void Disconnect(bool isStandAloneWizard)
    {
        // The non-short-circuit & evaluates both operands, and the result is the same as &&.
        if (sensor != null & isStandAloneWizard)
        {
            // The disconnect is started without being awaited, so Cancel and Finish return at once
            // and the caller never sees a failure from it.
            Task.Run(async () =>
            {
                await sensor.DisconnectAsync();
            });
        }
    }

    /// <summary>
    /// Shows a wait indicator and disables the wizard during calibration. An exception is turned
    /// into a failed result, so both paths close the indicator and re-enable the wizard. A failure
    /// also shows an error box through the dispatcher.
    /// </summary>
    private async Task StartCalibrationAsync()
    {
        if (calibrationModel != null)
        {
            SplashScreenManager.CreateWaitIndicator().Show();
            WizardIsEnabled = false;
            // Clears the previous run's step log before new messages arrive through MessageRaised.
            onePointCalModel?.ResetCalSteps();

            SensorResult<bool> result;
            try
            {
                result = await CalibrateWithSetupValuesAsync(calibrationModel, onePointSetupModel.LCPB_CalibrationModel);
            }
            catch (Exception ex)
            {
                result = new SensorResult<bool> { IsSuccess = false, Exception = ex };
            }

            if (!result.IsSuccess)
            {
                SplashScreenManager.CloseAll();
                DispatcherService!.Invoke(() =>
                {
                    MessageBoxService!.ShowMessage("Error starting calibration!",
                        "Error", MessageButton.OK, MessageIcon.Error);
                });
                WizardIsEnabled = true;
                return;
            }

            WizardIsEnabled = true;
            SplashScreenManager.CloseAll();
        }
    }

    // The calibration with the values of the setup page (this part of the step touches no WPF type).
    internal static Task<SensorResult<bool>> CalibrateWithSetupValuesAsync(OnePointCalibrationModel calibrationModel, LCPB_CalibrationModel setupValues)
    {
        // The setup values must be assigned before starting, because the model calibrates with
        // CalibrationValuesModel; the task is returned unawaited, so its exceptions reach the
        // awaiting caller.
        calibrationModel.CalibrationValuesModel = setupValues;
        return calibrationModel.StartCalibrationAsync();
    }

    /// <summary>
    /// The parameter must be the Wizard control, and its items must be the page view models.
    /// Calling this on the last page indexes past the end and throws.
    /// </summary>
    public System.Windows.Input.ICommand NextCommand => new DelegateCommand<object>(s =>
    {
        var wizard = (Wizard)s;
        ((OnePointPageViewModel)wizard.Items[wizard.SelectedIndex + 1]).Next();
    });

    /// <summary>
    /// Calls Back on the page before the selected one, so calling it on the first page indexes at
    /// -1 and throws.
    /// </summary>
    public System.Windows.Input.ICommand BackCommand => new DelegateCommand<object>(s =>
    {
        var wizard = (Wizard)s;
        ((OnePointPageViewModel)wizard.Items[wizard.SelectedIndex - 1]).Back();
    });

    /// <summary>
    /// Cancel and Finish do the same thing: they disconnect only in stand-alone mode.
    /// </summary>
    public System.Windows.Input.ICommand CancelCommand => new DelegateCommand(() =>
    {
        Disconnect(isStandAloneWizard);
    });

    public System.Windows.Input.ICommand FinishCommand => new DelegateCommand(() =>
    {
        Disconnect(isStandAloneWizard);
    });

    /// <summary>
    /// Stores the Wizard control passed by the view's Loaded event.
    /// </summary>
    public System.Windows.Input.ICommand LoadedCommand => new DelegateCommand<object>(w =>
    {
        wizard = (Wizard)w;
    });

}
