using ControlSoftware.ViewModels;
using GALLANIX.Framework.Communication20.Protocol.ES2P;

namespace ControlSoftware.Models.Helper;

/// <summary>
/// Base class for measurement loggers
/// </summary>
/// <typeparam name="TMeasurementItem">The type of measurement item</typeparam>
public abstract class MeasurementLoggerBase<TMeasurementItem> :
    IMeasurementLogger<TMeasurementItem>
    where TMeasurementItem : ISensorMeasurementItem
{
    /// <summary>
    /// The field for the CSV logger. This is also used in the derived classes!
    /// </summary>
    protected CsvLogger<TMeasurementItem> CsvLogger;

    /// <summary>
    /// The field for the Excel logger. This is also used in the derived classes!
    /// </summary>
    protected ExcelLogger<TMeasurementItem> ExcelLogger;

    /// <summary>
    /// The field for the Metadata model
    /// </summary>
    protected MetaDataLoggingModel MetaData;

    /// <summary>
    /// The field for the table headers. This is also used in the derived classes!
    /// </summary>
    protected ITableHeaderModel? TableHeader;

    /// <summary>
    /// Create an Excel file with the logged measurement values
    /// </summary>
    /// <param name="fileName">The file name (with path)</param>
    /// <param name="dateTime">The date and time the measurement file has been created</param>
    /// <param name="logOperator">The name of the log operator</param>
    /// <param name="logDescription">The log description</param>
    /// <param name="data">The logged sensor data</param>
    public abstract void CreateExcel(string fileName, string dateTime, string logOperator, string logDescription, List<TMeasurementItem> data);

    /// <summary>
    /// Create an CSV file with the logged measurement values
    /// </summary>
    /// <param name="fileName">The file name (with path)</param>
    /// <param name="dateTime">The date and time the measurement file has been created</param>
    /// <param name="logOperator">The name of the log operator</param>
    /// <param name="logDescription">The log description</param>
    /// <param name="data">The logged sensor data</param>
    public abstract void CreateCsv(string fileName, string dateTime, string logOperator, string logDescription, List<TMeasurementItem> data);

    /// <summary>
    /// Create an TestSuite file with the logged measurement values
    /// </summary>
    /// <param name="sensorType">The sensor type of the devices</param>        
    /// <param name="sampleRate">The Sample Rate of the device(s)</param>
    /// <param name="fileName">The file name (with path)</param>
    /// <param name="data">The logged sensor data</param>
    public abstract void CreateTestSuite(SensorType sensorType, int sampleRate, string fileName, List<TMeasurementItem> data);

    /// <summary>
    /// Gets or sets the IUcSensorDataViewModel
    /// </summary>
    protected IUcSensorDataViewModel ucSensorDataViewModel { get; private set; }

    /// <summary>
    /// The base constructor
    /// </summary>
    /// <param name="sensorDataViewModel">The used IUcSensorDataViewModel</param>
    protected MeasurementLoggerBase(IUcSensorDataViewModel sensorDataViewModel)
    {
        // Checked before anything else, because the metadata built below reads from this view
        // model.
        ArgumentNullException.ThrowIfNull(sensorDataViewModel);
        ucSensorDataViewModel = sensorDataViewModel;
        // Must run after the view model is assigned above, because the metadata is read from it.
        // Date, operator and description start empty and are filled in only by a later call.
        MetaData = CreateMetaDataLoggingModel(string.Empty, string.Empty, string.Empty) ?? throw new ArgumentNullException(nameof(MetaData));
        this.CsvLogger = new CsvLogger<TMeasurementItem>(sensorDataViewModel) ?? throw new ArgumentNullException(nameof(CsvLogger));
        this.ExcelLogger = new ExcelLogger<TMeasurementItem>(sensorDataViewModel) ?? throw new ArgumentNullException(nameof(ExcelLogger));
    }

    /// <summary>
    /// Creates a new MetaDataLoggingModel
    /// </summary>
    /// <param name="dateTime">Date of data logging</param>
    /// <param name="logOperator">Name of the log operator</param>
    /// <param name="logDescription">Description of the data log</param>
    /// <returns>Ready-to-use MetaDataLoggingModel</returns>
    protected MetaDataLoggingModel CreateMetaDataLoggingModel(string dateTime, string logOperator, string logDescription)
    {
        MetaDataLoggingModel metaData = new()
        {
            DateTime = dateTime,
            LogOperator = logOperator,
            LogDescription = logDescription,
            SensorName = ucSensorDataViewModel.SensorName,
            SensorType = ucSensorDataViewModel.SensorType.ToString()!
        };

        // Optional fields are set only when the view model reports them as present or valid.
        // Otherwise they keep whatever the new model holds by default, so the result depends on
        // the sensor's state at call time.
        if (ucSensorDataViewModel.HasMeasurementMode)
        {
            metaData.MeasurementMode = ucSensorDataViewModel.MeasurementMode;
        }
        if (ucSensorDataViewModel.FirmwareVersionIsValid)
        {
            // The valid flag is only ever set to true here and never cleared, which is why each
            // object is built fresh rather than updated in place.
            metaData.FirmwareVersionIsValid = true;
            metaData.FirmwareVersion = ucSensorDataViewModel.FirmwareVersion;
        }
        if (ucSensorDataViewModel.ProtocolVersionIsValid)
        {
            metaData.ProtocolVersionIsValid = true;
            metaData.ProtocolVersion = ucSensorDataViewModel.ProtocolVersion;
        }
        if (ucSensorDataViewModel.HardwareVersionIsValid)
        {
            metaData.HardwareVersionIsValid = true;
            metaData.HardwareVersion = ucSensorDataViewModel.HardwareVersion;
        }
        // Interface voltage and transmission type are copied for every sensor, with no validity
        // check.
        metaData.InterfaceVoltage = ucSensorDataViewModel.InterfaceVoltage;
        metaData.TransmissionType = ucSensorDataViewModel.TransmissionType;
        return metaData;
    }

    /// <summary>
    /// Replaces the metadata with a fresh snapshot of the view model's current state. Any date,
    /// operator or description set earlier is dropped and becomes empty again. Code that held the
    /// old object keeps the old values.
    /// </summary>
    internal void UpdateMetadata()
    {
        MetaData = CreateMetaDataLoggingModel(string.Empty, string.Empty, string.Empty);
    }
}
