using ClosedXML.Excel;
using ControlSoftware.Properties;
using ControlSoftware.ViewModels;

namespace ControlSoftware.Models.Helper;

/// <summary>
/// Logger which is able to log the measurement values from detached sensor devices to Excel
/// </summary>
/// <typeparam name="TMeasurementItem"></typeparam>
public class ExcelLogger<TMeasurementItem> where TMeasurementItem : ISensorMeasurementItem
{
    private readonly IUcSensorDataViewModel _ucSensorDataViewModel;

    /// <summary>
    /// Gets or sets the Excel workbook
    /// </summary>
    public XLWorkbook Workbook { get; private set; }

    /// <summary>
    /// Gets or sets the worksheet (useful to write setup information)
    /// </summary>
    public IXLWorksheet Worksheet { get; private set; }

    /// <summary>
    /// Gets or sets the current row index which will be written next
    /// </summary>
    public int RowIndex { get; set; } = 1;

    /// <summary>
    /// Gets or sets the current column index which will be written next
    /// </summary>
    public int ColumnIndex { get; set; } = 1;

    /// <summary>
    /// Constructor of the Excel logger class.
    /// </summary>
    /// <param name="ucSensorDataViewModel">IUcSensorDataViewModel variable</param>
    public ExcelLogger(IUcSensorDataViewModel ucSensorDataViewModel)
    {
        _ucSensorDataViewModel = ucSensorDataViewModel ?? throw new ArgumentNullException(nameof(ucSensorDataViewModel));
    }

    /// <summary>
    /// Writes label/value pairs from row 1, with bold labels in column A and values in column B.
    /// Skipped optional rows leave no gap. With all fields shown, rows 1–10 are filled and RowIndex
    /// ends at 12. With none of the optional ones, rows 1–6 are filled and RowIndex ends at 8. One
    /// empty row always separates the block from the table.
    /// </summary>
    private void WriteExcelMetadata(MetaDataLoggingModel metaData)
    {
        // Reset so that each new sheet starts at the top, even when the logger is reused.
        RowIndex = 1;
        Worksheet.Cell(RowIndex, 1).Value = "Date";
        Worksheet.Cell(RowIndex, 1).Style.Font.Bold = true;
        Worksheet.Cell(RowIndex, 2).Value = metaData.DateTime;
        RowIndex++;
        Worksheet.Cell(RowIndex, 1).Value = I18N.UcSensorDataViewName;
        Worksheet.Cell(RowIndex, 1).Style.Font.Bold = true;
        Worksheet.Cell(RowIndex, 2).Value = metaData.SensorName;
        RowIndex++;
        if (_ucSensorDataViewModel.HasMeasurementMode)
        {
            Worksheet.Cell(RowIndex, 1).Value = I18N.UcSensorDataViewMeasurementMode;
            Worksheet.Cell(RowIndex, 1).Style.Font.Bold = true;
            Worksheet.Cell(RowIndex, 2).Value = metaData.MeasurementMode;
            RowIndex++;
        }
        if (metaData.FirmwareVersionIsValid)
        {
            Worksheet.Cell(RowIndex, 1).Value = I18N.UcSensorDataViewFirmwareVersion;
            Worksheet.Cell(RowIndex, 1).Style.Font.Bold = true;
            Worksheet.Cell(RowIndex, 2).Value = metaData.FirmwareVersion;
            RowIndex++;
        }
        if (metaData.ProtocolVersionIsValid)
        {
            Worksheet.Cell(RowIndex, 1).Value = I18N.UcSensorDataViewProtocolVersion;
            Worksheet.Cell(RowIndex, 1).Style.Font.Bold = true;
            Worksheet.Cell(RowIndex, 2).Value = metaData.ProtocolVersion;
            RowIndex++;
        }
        if (metaData.HardwareVersionIsValid)
        {
            Worksheet.Cell(RowIndex, 1).Value = I18N.UcSensorDataViewHardwareVersion;
            Worksheet.Cell(RowIndex, 1).Style.Font.Bold = true;
            Worksheet.Cell(RowIndex, 2).Value = metaData.HardwareVersion;
            RowIndex++;
        }
        Worksheet.Cell(RowIndex, 1).Value = I18N.UcSensorDataViewInterfaceVoltage;
        Worksheet.Cell(RowIndex, 1).Style.Font.Bold = true;
        Worksheet.Cell(RowIndex, 2).Value = metaData.InterfaceVoltage;
        RowIndex++;
        Worksheet.Cell(RowIndex, 1).Value = I18N.UcSensorDataViewTransmissionType;
        Worksheet.Cell(RowIndex, 1).Style.Font.Bold = true;
        Worksheet.Cell(RowIndex, 2).Value = metaData.TransmissionType;
        RowIndex++;
        Worksheet.Cell(RowIndex, 1).Value = "Operator";
        Worksheet.Cell(RowIndex, 1).Style.Font.Bold = true;
        Worksheet.Cell(RowIndex, 2).Value = metaData.LogOperator;
        RowIndex++;
        Worksheet.Cell(RowIndex, 1).Value = "Description";
        Worksheet.Cell(RowIndex, 1).Style.Font.Bold = true;
        Worksheet.Cell(RowIndex, 2).Value = metaData.LogDescription;
        RowIndex++;
        RowIndex++;
    }

    /// <summary>
    /// Create an Excel workbook
    /// </summary>
    /// <param name="fileName">File name including path</param>
    /// <param name="metaData">MetaDataLoggingModel variable</param>
    public void CreateExcel(string fileName, MetaDataLoggingModel metaData)
    {
        // The name is only validated here and is used later by SaveExcel, so a bad name fails
        // before any sheet is built.
        if (string.IsNullOrEmpty(fileName))
        {
            throw new ArgumentException("File name is empty", nameof(fileName));
        }
        // Each call replaces Workbook and Worksheet. The caller disposes the workbook after
        // saving.
        Workbook = new XLWorkbook();
        Worksheet = Workbook.Worksheets.Add(_ucSensorDataViewModel.SensorName);
        WriteExcelMetadata(metaData);
    }

    /// <summary>
    /// Save the Excel workbook
    /// </summary>
    public void SaveExcel(string fileName)
    {
        // Requires CreateExcel first, because Workbook is null until then.
        Workbook.SaveAs(fileName);
    }
}
