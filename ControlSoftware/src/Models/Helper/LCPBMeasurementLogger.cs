/*
 * Exports a list of LCPB sensor measurements in three formats: an Excel workbook, a
 * semicolon-separated CSV text and a test-suite text file. Each export first refreshes the shared
 * MetaData from the sensor view model, then writes the metadata block, a header line and one line
 * per item. The column set is fixed when the logger is built: the three visibility flags decide
 * whether the TEC2 raw, TEC4 raw and absolute-timestamp columns are present. The header writers
 * and the data writers for Excel and CSV check these same flags in the same order, so each value
 * lands under its caption. Items are cast to LCPBSensorMeasurementItem before their fields are
 * read.
 */
using System.Data;
using System.Text;
using ClosedXML.Excel;
using ControlSoftware.Models.LCPB;
using ControlSoftware.ViewModels;
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;

namespace ControlSoftware.Models.Helper;

/// <summary>
/// MeasurementLoger class for <see cref="LCPBDeviceModel"/>
/// </summary>
/// <typeparam name="TMeasurementItem">The type of measurement item</typeparam>
public class LCPBMeasurementLogger<TMeasurementItem> : MeasurementLoggerBase<TMeasurementItem> where TMeasurementItem : ISensorMeasurementItem
{
    /// <summary>
    /// Gets its typed columns from WriteExcelTableHeader_LCPB and its rows from
    /// WriteExcelMeasurementData_LCPB; CreateExcel replaces it on every export.
    /// </summary>
    private DataTable dataTable = new();

    /// <summary>
    /// Holds the path passed to the most recent CreateExcel call.
    /// </summary>
    private string fileName = string.Empty;

    /// <summary>
    /// The constructor.
    /// </summary>
    /// <param name="sensorDataViewModel">The Sensor View Model, requierd.</param>
    public LCPBMeasurementLogger(IUcSensorDataViewModel sensorDataViewModel,
        bool signalcapaTEC4RawIsVisible,
        bool signalcapaTEC2RawIsVisible,
        bool totaltimeIsVisible)
        : base(sensorDataViewModel)
    {
        // The factory returns the interface type, so the result is cast back to the private header
        // class; the cast always succeeds because the factory builds exactly that class.
        TableHeader = CreateTableHeaderModel_LCPB(signalcapaTEC4RawIsVisible, signalcapaTEC2RawIsVisible, totaltimeIsVisible) as LCPB_TableHeaderModel;
    }

    /// <summary>
    /// Copies the captions from LCPBConstants and stores the three visibility flags that every
    /// header and data writer reads to include or skip the optional columns.
    /// </summary>
    private static ITableHeaderModel CreateTableHeaderModel_LCPB(bool signalcapaTEC4RawIsVisible, bool signalcapaTEC2RawIsVisible, bool totaltimeIsVisible)
    {
        LCPB_TableHeaderModel tableHeaderModel = new()
        {
            No = LCPBConstants.No,
            Timestamp = LCPBConstants.Timestamp,
            SignalTemp = LCPBConstants.SignalTemp,
            SignalcapaTEC2Raw = LCPBConstants.SignalcapaTEC2Raw,
            SignalcapaTEC2Compensated = LCPBConstants.SignalcapaTEC2Compensated,
            SignalcapaTEC4Raw = LCPBConstants.SignalcapaTEC4Raw,
            SignalcapaTEC4Compensated = LCPBConstants.SignalcapaTEC4Compensated,
            SignalcapaTEC4RawIsVisible = signalcapaTEC4RawIsVisible,
            SignalcapaTEC2RawIsVisible = signalcapaTEC2RawIsVisible,
            TotalTime = LCPBConstants.TotalTime,
            TotalTimeIsVisible = totaltimeIsVisible,
        };
        return tableHeaderModel;
    }

    #region Excel

    /// <summary>
    /// Write the table header to the Excel.
    /// This function is only for LCPB sensors
    /// </summary>
    private void WriteExcelTableHeader_LCPB(LCPB_TableHeaderModel tableHeaderModel)
    {
        // Resets the column to 1 so the header always starts in column A, whatever an earlier
        // write left behind.
        ExcelLogger.ColumnIndex = 1;
        // Each caption becomes both a DataTable column name and an Excel header cell, so the table
        // passed to InsertData has the same column order as the header; captions must differ,
        // because DataTable rejects duplicate column names.
        dataTable.Columns.Add(tableHeaderModel.No, typeof(int));
        ExcelLogger.Worksheet.Cell(ExcelLogger.RowIndex, ExcelLogger.ColumnIndex).Value = tableHeaderModel.No;
        ExcelLogger.Worksheet.Cell(ExcelLogger.RowIndex, ExcelLogger.ColumnIndex).Style.Font.Bold = true;
        ExcelLogger.ColumnIndex++;

        dataTable.Columns.Add(tableHeaderModel.Timestamp, typeof(string));
        ExcelLogger.Worksheet.Cell(ExcelLogger.RowIndex, ExcelLogger.ColumnIndex).Value = tableHeaderModel.Timestamp;
        ExcelLogger.Worksheet.Cell(ExcelLogger.RowIndex, ExcelLogger.ColumnIndex).Style.Font.Bold = true;
        ExcelLogger.ColumnIndex++;

        dataTable.Columns.Add(tableHeaderModel.SignalTemp, typeof(double));
        ExcelLogger.Worksheet.Cell(ExcelLogger.RowIndex, ExcelLogger.ColumnIndex).Value = tableHeaderModel.SignalTemp;
        ExcelLogger.Worksheet.Cell(ExcelLogger.RowIndex, ExcelLogger.ColumnIndex).Style.Font.Bold = true;
        ExcelLogger.ColumnIndex++;

        if (tableHeaderModel.SignalcapaTEC2RawIsVisible)
        {
            dataTable.Columns.Add(tableHeaderModel.SignalcapaTEC2Raw, typeof(double));
            ExcelLogger.Worksheet.Cell(ExcelLogger.RowIndex, ExcelLogger.ColumnIndex).Value = tableHeaderModel.SignalcapaTEC2Raw;
            ExcelLogger.Worksheet.Cell(ExcelLogger.RowIndex, ExcelLogger.ColumnIndex).Style.Font.Bold = true;
            ExcelLogger.ColumnIndex++;
        }

        dataTable.Columns.Add(tableHeaderModel.SignalcapaTEC2Compensated, typeof(double));
        ExcelLogger.Worksheet.Cell(ExcelLogger.RowIndex, ExcelLogger.ColumnIndex).Value = tableHeaderModel.SignalcapaTEC2Compensated;
        ExcelLogger.Worksheet.Cell(ExcelLogger.RowIndex, ExcelLogger.ColumnIndex).Style.Font.Bold = true;
        ExcelLogger.ColumnIndex++;

        if (tableHeaderModel.SignalcapaTEC4RawIsVisible)
        {
            dataTable.Columns.Add(tableHeaderModel.SignalcapaTEC4Raw, typeof(double));
            ExcelLogger.Worksheet.Cell(ExcelLogger.RowIndex, ExcelLogger.ColumnIndex).Value = tableHeaderModel.SignalcapaTEC4Raw;
            ExcelLogger.Worksheet.Cell(ExcelLogger.RowIndex, ExcelLogger.ColumnIndex).Style.Font.Bold = true;
            ExcelLogger.ColumnIndex++;
        }

        dataTable.Columns.Add(tableHeaderModel.SignalcapaTEC4Compensated, typeof(double));
        ExcelLogger.Worksheet.Cell(ExcelLogger.RowIndex, ExcelLogger.ColumnIndex).Value = tableHeaderModel.SignalcapaTEC4Compensated;
        ExcelLogger.Worksheet.Cell(ExcelLogger.RowIndex, ExcelLogger.ColumnIndex).Style.Font.Bold = true;
        ExcelLogger.ColumnIndex++;

        // The last column is not followed by ColumnIndex++, since nothing is written after it.
        if (tableHeaderModel.TotalTimeIsVisible)
        {
            dataTable.Columns.Add("Absolute Timestamp", typeof(string));
            ExcelLogger.Worksheet.Cell(ExcelLogger.RowIndex, ExcelLogger.ColumnIndex).Value = "Absolute Timestamp";
            ExcelLogger.Worksheet.Cell(ExcelLogger.RowIndex, ExcelLogger.ColumnIndex).Style.Font.Bold = true;
        }

        //Adjust column size
        ExcelLogger.Worksheet.Columns().AdjustToContents();
        // Moves the row below the header, which is where WriteExcelMeasurementData_LCPB places its
        // first data row.
        ExcelLogger.RowIndex++;
    }

    /// <summary>
    /// Depends on WriteExcelTableHeader_LCPB having already added the columns to dataTable; each
    /// row is filled by position, so the flags here must be checked in the same order as in the
    /// header writer.
    /// </summary>
    private void WriteExcelMeasurementData_LCPB(LCPB_TableHeaderModel tableHeaderModel, List<TMeasurementItem> data)
    {
        foreach (TMeasurementItem item in data)
        {
            // The item must be an LCPBSensorMeasurementItem; for any other type the cast gives
            // null and the first field read throws.
            LCPBSensorMeasurementItem measurementItem = (item as LCPBSensorMeasurementItem)!;
            DataRow row = dataTable.NewRow();
            // col counts from 1 like an Excel column, while DataRow indexes start at 0, hence col
            // - 1.
            int col = 1;
            row[col - 1] = measurementItem.Count;
            col++;
            // Stored as text with a comma before the milliseconds, e.g. 01:02:03.456 becomes
            // "01:02:03,456".
            row[col - 1] = measurementItem.TS.ToString(@"hh\:mm\:ss\.fff").Replace('.', ',');
            col++;
            row[col - 1] = measurementItem.SensorTemp;
            col++;
            if (tableHeaderModel.SignalcapaTEC2RawIsVisible)
            {
                row[col - 1] = measurementItem.capaTEC2raw;
                col++;
            }
            row[col - 1] = measurementItem.capaTEC2compensated;
            col++;
            if (tableHeaderModel.SignalcapaTEC4RawIsVisible)
            {
                row[col - 1] = measurementItem.capaTEC4raw;
                col++;
            }
            row[col - 1] = measurementItem.capaTEC4compensated;
            // The optional absolute timestamp is the last column, so col is only advanced when it
            // is present.
            if (tableHeaderModel.TotalTimeIsVisible)
            {
                col++;
                row[col - 1] = measurementItem.TimeStamp.ToString("dd.MM.yyyy HH:mm:ss,fff");
            }
            dataTable.Rows.Add(row);
        }
        // Writes the collected rows starting in column A at RowIndex, the row just below the
        // header.
        ExcelLogger.Worksheet.Cell($"A{ExcelLogger.RowIndex}").InsertData(dataTable);

        //Set time format
        for (int i = 1; i <= ExcelLogger.RowIndex + data.Count; i++)
        {
            ExcelLogger.Worksheet.Cell(i, 2).Style.DateFormat.Format = "hh:mm:ss.fff";
            ExcelLogger.Worksheet.Cell(i, 3).Style.NumberFormat.Format = "#,#0.0";
        }

        //Adjust column size
        ExcelLogger.Worksheet.Columns().AdjustToContents();
    }

    #endregion Excel

    #region CSV

    /// <summary>
    /// Builds one semicolon-separated caption line in the same column order as the Excel header,
    /// with the optional columns added under the same flags.
    /// </summary>
    private void WriteCsvTableHeader_LCPB(LCPB_TableHeaderModel tableHeaderModel)
    {
        CsvLogger.CsvStringBuilder.Append($"{tableHeaderModel.No}");
        CsvLogger.CsvStringBuilder.Append($";{tableHeaderModel.Timestamp}");
        CsvLogger.CsvStringBuilder.Append($";{tableHeaderModel.SignalTemp}");
        if (tableHeaderModel.SignalcapaTEC2RawIsVisible)
        {
            CsvLogger.CsvStringBuilder.Append($";{tableHeaderModel.SignalcapaTEC2Raw}");
        }
        CsvLogger.CsvStringBuilder.Append($";{tableHeaderModel.SignalcapaTEC2Compensated}");
        if (tableHeaderModel.SignalcapaTEC4RawIsVisible)
        {
            CsvLogger.CsvStringBuilder.Append($";{tableHeaderModel.SignalcapaTEC4Raw}");
        }
        CsvLogger.CsvStringBuilder.Append($";{tableHeaderModel.SignalcapaTEC4Compensated}");
        if (tableHeaderModel.TotalTimeIsVisible)
        {
            CsvLogger.CsvStringBuilder.Append($";Absolute Timestamp");
        }
        CsvLogger.CsvStringBuilder.AppendLine();
    }

    /// <summary>
    /// Appends one semicolon-separated line per item, in the column order of
    /// WriteCsvTableHeader_LCPB.
    /// </summary>
    private void WriteCsvMeasurementData_LCPB(LCPB_TableHeaderModel tableHeaderModel, List<TMeasurementItem> data)
    {
        foreach (TMeasurementItem item in data)
        {
            LCPBSensorMeasurementItem measurementItem = (item as LCPBSensorMeasurementItem)!;
            CsvLogger.CsvStringBuilder.Append($"{measurementItem.Count}");
            CsvLogger.CsvStringBuilder.Append($";{measurementItem.TS.ToString(@"hh\:mm\:ss\.fff").Replace('.', ',')}");
            // Temperature always uses German formatting with one decimal and a dot as thousands
            // separator, e.g. 1234.56 becomes "1.234,6"; the other numbers use the current
            // culture's default text.
            CsvLogger.CsvStringBuilder.Append($";{measurementItem.SensorTemp.ToString("#,#0.0", new System.Globalization.CultureInfo("de-DE"))}");
            if (tableHeaderModel.SignalcapaTEC2RawIsVisible)
            {
                CsvLogger.CsvStringBuilder.Append($";{measurementItem.capaTEC2raw}");
            }
            CsvLogger.CsvStringBuilder.Append($";{measurementItem.capaTEC2compensated}");
            if (tableHeaderModel.SignalcapaTEC4RawIsVisible)
            {
                CsvLogger.CsvStringBuilder.Append($";{measurementItem.capaTEC4raw}");
            }
            CsvLogger.CsvStringBuilder.Append($";{measurementItem.capaTEC4compensated}");
            if (tableHeaderModel.TotalTimeIsVisible)
            {
                CsvLogger.CsvStringBuilder.Append($";{measurementItem.TimeStamp.ToString("dd.MM.yyyy HH:mm:ss,fff")}");
            }
            CsvLogger.CsvStringBuilder.AppendLine();
        }
    }

    #endregion CSV

    /// <inheritdoc/>
    public override void CreateExcel(string fileName, string dateTime, string logOperator, string logDescription, List<TMeasurementItem> data)
    {
        // UpdateMetadata replaces MetaData with a fresh model whose date, operator and description
        // are empty, so it must run before those three fields are set.
        UpdateMetadata();
        this.fileName = fileName;
        // A new table is needed for each export, because the header writer adds its columns again
        // and a table that already has them would reject duplicate names.
        dataTable = new DataTable();
        dataTable.Clear();
        MetaData.DateTime = dateTime;
        MetaData.LogOperator = logOperator;
        MetaData.LogDescription = logDescription;
        // Throws ArgumentException for an empty file name; this call sits outside the try, so the
        // finally block does not run if it fails.
        ExcelLogger.CreateExcel(fileName, MetaData);

        try
        {
            if (TableHeader is null)
            {
                throw new InvalidOperationException();
            }
            WriteExcelTableHeader_LCPB((LCPB_TableHeaderModel)TableHeader);
            WriteExcelMeasurementData_LCPB((LCPB_TableHeaderModel)TableHeader, data);
            ExcelLogger.SaveExcel(fileName);
        }
        finally
        {
            // Disposes the workbook whether writing or saving succeeded or threw.
            ExcelLogger.Workbook.Dispose();
        }
    }

    /// <inheritdoc/>
    public override void CreateCsv(string fileName, string dateTime, string logOperator, string logDescription, List<TMeasurementItem> data)
    {
        // As in CreateExcel, the refresh comes first because it resets date, operator and
        // description to empty strings.
        UpdateMetadata();
        MetaData.DateTime = dateTime;
        MetaData.LogOperator = logOperator;
        MetaData.LogDescription = logDescription;
        // Called before any text for this export is appended, so the metadata, header and rows
        // follow in that order.
        CsvLogger.Clear();
        CsvLogger.CreateCsvMetadata(MetaData);
        if (TableHeader is null)
        {
            throw new InvalidOperationException();
        }
        WriteCsvTableHeader_LCPB((LCPB_TableHeaderModel)TableHeader);
        WriteCsvMeasurementData_LCPB((LCPB_TableHeaderModel)TableHeader, data);
        CsvLogger.WriteCsv(fileName);
    }

    /// <inheritdoc/>
    public override void CreateTestSuite(SensorType sensorType, int sampleRate, string fileName, List<TMeasurementItem> data)
    {
        UpdateMetadata();
        System.Text.StringBuilder sb = new();
        // The metadata line depends on the sample rate and sensor type, and the header line on the
        // sensor type, both produced by LCPBResultTsFormatter.
        string tsMetaData = Common.LCPBResultTsFormatter.GetTestSuiteMetaData_CS(sampleRate, sensorType);
        sb.AppendLine(tsMetaData);
        string tsHeader = Common.LCPBResultTsFormatter.GetTestSuiteTableHeader(sensorType);
        sb.AppendLine(tsHeader);

        foreach (TMeasurementItem item in data)
        {
            LCPBSensorMeasurementItem measurementItem = (item as LCPBSensorMeasurementItem)!;
            // The four TEC values are converted to long to build the output value passed to the
            // formatter, together with the timestamp and the temperature.
            string tsLine = Common.LCPBResultTsFormatter.FormatOutputValueToTestSuite(measurementItem.TS, new LCPB_OutputValue((long)measurementItem.capaTEC2raw, (long)measurementItem.capaTEC2compensated, (long)measurementItem.capaTEC4raw, (long)measurementItem.capaTEC4compensated), measurementItem.SensorTemp);
            sb.AppendLine(tsLine);
        }
        // Writes the whole text in one call, replacing any existing file at that path.
        File.WriteAllText(fileName, sb.ToString(), Encoding.UTF8);
    }

    /// <summary>
    /// Holds the column captions and the three flags that decide which optional columns appear;
    /// TotalTime receives a caption, but the writers here label that column "Absolute Timestamp"
    /// instead.
    /// </summary>
    private class LCPB_TableHeaderModel : ITableHeaderModel
    {
        public string No { get; set; } = string.Empty;
        public string Timestamp { get; set; } = string.Empty;
        public string SignalTemp { get; set; } = string.Empty;
        public string SignalcapaTEC2Raw { get; set; } = string.Empty;
        public string SignalcapaTEC2Compensated { get; set; } = string.Empty;
        public string SignalcapaTEC4Raw { get; set; } = string.Empty;
        public string SignalcapaTEC4Compensated { get; set; } = string.Empty;
        public bool SignalcapaTEC4RawIsVisible { get; internal set; }
        public bool SignalcapaTEC2RawIsVisible { get; internal set; }
        public bool TotalTimeIsVisible { get; internal set; }
        public string TotalTime { get; internal set; } = string.Empty;
    }
}
