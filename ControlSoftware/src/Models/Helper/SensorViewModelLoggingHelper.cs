using System;
using System.IO;
using System.Threading.Tasks;
using Common;
using ControlSoftware.Helper.Settings;
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using Newtonsoft.Json;

namespace ControlSoftware.Models.Helper;

/// <summary>
/// Helper class for sensor data logging and viewmodel logging
/// and its file operations for log files.
/// </summary>
public class SensorViewModelLoggingHelper<TModel> : IDisposable
    where TModel : class
{
    #region private fields

    private readonly ISettingsService settingsService;
    private FileWriter? logFileWriter;
    private FileWriter? chartFileWriter;
    private SensorViewModelLoggingHelperStatic.ViewModelLoggingMode loggingMode;
    private string sensorName = string.Empty;

    #endregion

    #region public properties

    /// <summary>
    /// Gets/sets the view model log path.
    /// </summary>
    public string ViewModelLogPath { get; private set; } = string.Empty;

    /// <summary>
    /// Gets/sets the view model log file name.
    /// </summary>
    public string ViewModelLogFileName { get; private set; } = string.Empty;

    /// <summary>
    /// Gets/sets the chart log file name.
    /// </summary>
    public string ChartLogFileName { get; private set; } = string.Empty;

    /// <summary>
    /// Gets/sets the log file name.
    /// </summary>
    public string LogFileName { get; private set; } = string.Empty;

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="SensorViewModelLoggingHelper{TModel}"/> class.
    /// </summary>
    /// <param name="settingsService">The settings service for configuration.</param>
    /// <param name="sensorName">The name of the sensor (not null).</param>
    /// <exception cref="ArgumentNullException">Thrown when settingsService is null.</exception>
    /// <exception cref="ArgumentException">Thrown when sensorName is null, empty, or whitespace.</exception>
    public SensorViewModelLoggingHelper(ISettingsService settingsService, string sensorName)
    {
        ArgumentNullException.ThrowIfNull(settingsService, nameof(settingsService));
        ArgumentException.ThrowIfNullOrEmpty(sensorName, nameof(sensorName));

        this.settingsService = settingsService;
        this.sensorName = sensorName;

        // The mode is read once, so later changes to the setting do not affect an existing
        // instance. Because the mode never changes, the file names and writers stay unset for the
        // whole lifetime when logging is disabled.
        loggingMode = SensorViewModelLoggingHelperStatic.ToLoggingMode(settingsService);

        ViewModelLogPath = settingsService.GetStringValue(SettingsKey.ViewModelLogPath);

        // The directory is created even when logging is disabled, because the archive functions
        // list and delete files in it regardless of the mode.
        if (!Directory.Exists(ViewModelLogPath))
        {
            Directory.CreateDirectory(ViewModelLogPath);
        }

        if (SensorViewModelLoggingHelperStatic.IsLoggingEnabled(loggingMode))
        {
            // Uses local time to the second. Two helpers created for the same sensor within one
            // second get the same names, and the second one clears the first one's files.
            string timeStamp = DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
            // All three files share this base name and differ only in extension. The archive scan
            // pairs them by that base name.
            string logFileBaseName = $"{sensorName}-{timeStamp}";
            ViewModelLogFileName = Path.Combine($"{logFileBaseName}.vm");
            ChartLogFileName = Path.Combine($"{logFileBaseName}.chart");
            LogFileName = Path.Combine($"{logFileBaseName}.log");

            // Only .log and .chart get a writer, because they grow item by item. The .vm file is
            // rewritten whole by CreateSensorViewModelJson.
            logFileWriter = new FileWriter(Path.Combine(ViewModelLogPath, LogFileName));
            logFileWriter.ClearFile();
            chartFileWriter = new FileWriter(Path.Combine(ViewModelLogPath, ChartLogFileName));
            chartFileWriter.ClearFile();
        }
    }

    /// <summary>
    /// Creates and writes the sensor view model to a JSON file.
    /// </summary>
    /// <param name="obj">The object to serialize to JSON.</param>
    public void CreateSensorViewModelJson(TModel obj)
    {
        // This guard also keeps the write from targeting an empty file name, since
        // ViewModelLogFileName is only set when logging was enabled at construction.
        if (SensorViewModelLoggingHelperStatic.IsLoggingEnabled(loggingMode))
        {
            var jsonSettings = 
                new JsonSerializerSettings
                {
                    ContractResolver 
                        = new CustomContractResolver
                        { 
                            NamingStrategy = new Newtonsoft.Json.Serialization.CamelCaseNamingStrategy() 
                        },
                    Formatting = Formatting.Indented
                };
            string jsonString = ExportImportJsonFileHelperBase<TModel>.CreateJsonStringFromModel(obj, jsonSettings);

            // WriteAllText replaces the file, so only the most recent model snapshot is kept.
            File.WriteAllText(Path.Combine(ViewModelLogPath, ViewModelLogFileName), jsonString);
        }
    }

    /// <summary>
    /// Append measurement data to existing files of 
    /// <see cref="SensorViewModelLoggingHelper{TModel}"/>
    /// </summary>
    /// <param name="sensorViewModelLoggingType"></param>
    /// <param name="sensorMeasurementItem"></param>
    public void AppendMeasurementDataTo
    (
        SensorViewModelLoggingHelperStatic.SensorViewModelLoggingType sensorViewModelLoggingType,
        ISensorMeasurementItem sensorMeasurementItem
    )
    {
        // A null item is ignored without error.
        if (sensorMeasurementItem is not null)
        {
            // The logging type selects at most one writer. ViewModel matches neither branch, so
            // nothing is appended for it.
            if (
                sensorViewModelLoggingType == SensorViewModelLoggingHelperStatic.SensorViewModelLoggingType.Log
                && SensorViewModelLoggingHelperStatic.IsLoggingEnabled(loggingMode)
                && logFileWriter is not null
            )
            {
                // ToMeasurementItems reads these files back as one JSON object per line.
                logFileWriter.AppendAllTextToFile(JsonConvert.SerializeObject(sensorMeasurementItem));
            }

            if (
                sensorViewModelLoggingType == SensorViewModelLoggingHelperStatic.SensorViewModelLoggingType.Chart
                && SensorViewModelLoggingHelperStatic.IsLoggingEnabled(loggingMode)
                && chartFileWriter is not null
            )
            {
                chartFileWriter.AppendAllTextToFile(JsonConvert.SerializeObject(sensorMeasurementItem));
            }
        }
    }

    /// <summary>
    /// Clear measurement data. Completely delete the file content.
    /// </summary>
    /// <param name="sensorViewModelLoggingType"></param>
    public void ClearMeasurementData
    (
        SensorViewModelLoggingHelperStatic.SensorViewModelLoggingType sensorViewModelLoggingType
    )
    {
        if (
            sensorViewModelLoggingType == SensorViewModelLoggingHelperStatic.SensorViewModelLoggingType.Log
            && SensorViewModelLoggingHelperStatic.IsLoggingEnabled(loggingMode)
            && chartFileWriter is not null
        )
        {
            logFileWriter?.ClearFile();
        }

        if (
            sensorViewModelLoggingType == SensorViewModelLoggingHelperStatic.SensorViewModelLoggingType.Chart
            && SensorViewModelLoggingHelperStatic.IsLoggingEnabled(loggingMode)
            && chartFileWriter is not null
        )
        {
            chartFileWriter.ClearFile();
        }
    }

    /// <summary>
    /// Open/Close files.
    /// </summary>
    public Task OpenCloseLogFilesAsync
    (
        bool open,
        SensorViewModelLoggingHelperStatic.SensorViewModelLoggingType sensorViewModelLoggingType
    )
    {
        // Completed task for the ViewModel type, or when logging is disabled, so callers can
        // always await the result.
        Task task = Task.CompletedTask;

        if (
            sensorViewModelLoggingType == SensorViewModelLoggingHelperStatic.SensorViewModelLoggingType.Log
            && SensorViewModelLoggingHelperStatic.IsLoggingEnabled(loggingMode)
            && logFileWriter is not null
        )
        {
            task = open ? logFileWriter.OpenAsync() : logFileWriter.CloseAsync();
        }

        if (
            sensorViewModelLoggingType == SensorViewModelLoggingHelperStatic.SensorViewModelLoggingType.Chart
            && SensorViewModelLoggingHelperStatic.IsLoggingEnabled(loggingMode)
            && chartFileWriter is not null
        )
        {
            task = open ? chartFileWriter.OpenAsync() : chartFileWriter.CloseAsync();
        }

        return task;
    }

    /// <summary>
    /// Cleanup of log files.
    /// </summary>
    public void Dispose()
    {
        // Null-conditional because the writers only exist when logging was enabled at
        // construction.
        logFileWriter?.Dispose();
        chartFileWriter?.Dispose();
    }
}

/// <summary>
/// Result data class for logging sensor view model to file.
/// </summary>
public class SensorViewModelLoggingFileResult
{
    /// <summary>
    /// Gets/sets the timestamp.
    /// </summary>
    public DateTimeOffset TimeStamp { get; init; } = DateTimeOffset.MinValue;
    /// <summary>
    /// Gets/sets the sensor type.
    /// </summary>
    public SensorType SensorType { get; init; }
    /// <summary>
    /// Gets/sets the sensor name.
    /// </summary>
    public string SensorName { get; init; } = string.Empty;
    /// <summary>
    /// Gets/sets the file name.
    /// </summary>
    public string FileName { get; init; } = string.Empty;
    /// <summary>
    /// Gets/sets the view model file name.
    /// </summary>
    public string VmFileName { get; init; } = string.Empty;
    /// <summary>
    /// Gets/sets the chart file name.
    /// </summary>
    public string ChartFileName { get; init; } = string.Empty;
    /// <summary>
    /// Gets/sets the log file name.
    /// </summary>
    public string LogFileName { get; init; } = string.Empty;
    /// <summary>
    /// Gets/sets if a log lines is available or not.
    /// </summary>
    /// <remarks>Otherwise an empty log file exists.</remarks>
    public bool HasLogLines { get; init; }
    /// <summary>
    /// Gets/sets if a chart lines is available or not.
    /// </summary>
    /// <remarks>Otherwise an empty chart file exists.</remarks>
    public bool HasChartLines { get; init; }
}
