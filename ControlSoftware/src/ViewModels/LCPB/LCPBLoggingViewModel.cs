/*
 * Exports logged LCPB measurement items to Excel, CSV or a test-suite file. The export commands
 * pass callbacks to the base class, which supplies the file name, operator, description and data,
 * and the callbacks hand them to an LCPBMeasurementLogger. That logger and the sensor data view
 * model are set only by the second constructor, which the commands depend on through their
 * null-forgiving operators.
 */
using ControlSoftware.Models;
using ControlSoftware.Models.Helper;
using DevExpress.Mvvm;
using System.Windows;

namespace ControlSoftware.ViewModels.LCPB;

public class LCPBLoggingViewModel<TSensorMeasurementItem> : LoggingViewModelBase<TSensorMeasurementItem>
    where TSensorMeasurementItem : ISensorMeasurementItem
{
    /// <summary>
    /// Created with the dev-mode flag for all three of its boolean options.
    /// </summary>
    private IMeasurementLogger<TSensorMeasurementItem>? loggingHelper;
    private IUcSensorDataViewModel? sensorDataViewModel;
    /// <summary>
    /// Used only by the test-suite export.
    /// </summary>
    private int sampleRate;

    public Visibility ExportTsVisibility
    {
        get => GetValue<Visibility>();
        set => SetValue(value);
    }

    public LCPBLoggingViewModel()
    {
        // The test-suite export button is visible only in dev mode.
        ExportTsVisibility = AppMode.IsDevMode ? Visibility.Visible : Visibility.Hidden;
    }

    public LCPBLoggingViewModel(IUcSensorDataViewModel sensorDataViewModel, int sampleRate) : this()
    {
        ArgumentNullException.ThrowIfNull(sensorDataViewModel, nameof(sensorDataViewModel));

        this.sensorDataViewModel = sensorDataViewModel;
        this.sampleRate = sampleRate;
        loggingHelper = new LCPBMeasurementLogger<TSensorMeasurementItem>(sensorDataViewModel, AppMode.IsDevMode, AppMode.IsDevMode, AppMode.IsDevMode);
    }

    public void UpdateLoggingData(TSensorMeasurementItem item)
    {
        base.UpdateLoggingData(item);
    }

    public void UpdateLoggingData(List<TSensorMeasurementItem> items)
    {
        base.UpdateLoggingData(items);
    }

    public System.Windows.Input.ICommand ExportCommand => new AsyncCommand(async () =>
    {
        await ExportAsync((fullFileName, dateTime, logOperator, logDescription, data, filterIndex) =>
        {
            // The indices are compared with the base class's filter constants; any other index
            // writes nothing and still completes.
            if (filterIndex == _xlsx)
            {
                loggingHelper!.CreateExcel(fullFileName, dateTime, logOperator, logDescription, data);
            }
            else if (filterIndex == _csv)
            {
                loggingHelper!.CreateCsv(fullFileName, dateTime, logOperator, logDescription, data);
            }

            // The logger calls are synchronous, so the callback returns an already completed task.
            return Task.CompletedTask;
        });
    });

    public System.Windows.Input.ICommand ExportTsCommand => new AsyncCommand(async () =>
    {
        await ExportTestSuiteAsync((fullFileName, data) =>
        {
            // The test-suite file takes the sensor type from the sensor data view model, together
            // with the sample rate given to the constructor.
            loggingHelper!.CreateTestSuite(sensorDataViewModel!.SensorType, sampleRate, fullFileName, data);
            return Task.CompletedTask;
        });
    });
}
