/*
 * Writes a list of XCRX measurement items to an Excel workbook, a semicolon-separated CSV file or
 * a test-suite text file. The constructor fixes a header model from three visibility flags. Every
 * Create method then refreshes the base metadata, writes a header and writes one row per item, and
 * the header and row writers test the same flags so that columns line up. Each item is cast to
 * XCRXSensorMeasurementItem. The Excel path keeps the shared ExcelLogger row and column cursors
 * and a DataTable field in step: header cells and DataTable columns are added together, and the
 * filled table is then inserted below the header.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ClosedXML.Excel;
using Common;
using ControlSoftware.Models.XCRX;
using ControlSoftware.ViewModels;
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;

namespace ControlSoftware.Models.Helper;

/// <summary>
/// XCRX measurement item logger class
/// methods for logging capaTEC2 and capaTEC4 measurement item data
/// to excel, csv and ts files
/// </summary>
public class XCRXMeasurementLogger<TMeasurementItem>
	: MeasurementLoggerBase<TMeasurementItem>
	where TMeasurementItem
		: ISensorMeasurementItem
{

	#region private variables
	private string fileName = string.Empty;
	/// <summary>
	/// Rebuilt on each CreateExcel call. Its columns are added by the header writer in the same
	/// order the data writer fills row slots, so both methods must change together.
	/// </summary>
	private DataTable dataTable = new DataTable();
	#endregion

	#region class XCRX_TableHeaderModel
	/// <summary>
	/// Holds the column labels and the flags that decide which of the optional Capacitive,
	/// Resistance and absolute-timestamp columns appear in every output format.
	/// </summary>
	private class XCRX_TableHeaderModel
		: ITableHeaderModel
	{
		public string No { get; set; } = string.Empty;
		public string Timestamp { get; set; } = string.Empty;
		public string Temperature { get; set; } = string.Empty;
		public string Capacitive { get; set; } = string.Empty;
		public string Resistance { get; set; } = string.Empty;
		public string TotalTime { get; internal set; } = string.Empty;
		public bool CapacitiveVisibility { get; set; }
		public bool ResistanceVisibility { get; set; }
		public bool TotalTimeIsVisible { get; internal set; }
	}
	#endregion

	#region constructor
	/// <summary>
	/// constructor for XCRXMeasurementLogger class
	/// </summary>
	/// <param name="sensorDataViewModel"></param>
	/// <param name="capacitiveVisibility"></param>
	/// <param name="resistanceVisibility"></param>
	/// <param name="totaltimeIsVisible"></param>
	public XCRXMeasurementLogger
	(
		IUcSensorDataViewModel sensorDataViewModel,
		bool capacitiveVisibility,
		bool resistanceVisibility,
		bool totaltimeIsVisible
	)
	: base(sensorDataViewModel)
	{
		// CreateTableHeaderModel_XCRX always returns an XCRX_TableHeaderModel, so this as-cast
		// yields a non-null header that CreateExcel and CreateCsv later cast back directly.
		TableHeader
			= CreateTableHeaderModel_XCRX(
				capacitiveVisibility: capacitiveVisibility,
				resistanceVisibility: resistanceVisibility,
				totaltimeIsVisible: totaltimeIsVisible
				) as XCRX_TableHeaderModel;
	}

	#endregion

	#region CreateExcel
	/// <summary>
	/// create TableHeaderModel for XCRX
	/// </summary>
	/// <param name="capacitiveVisibility"></param>
	/// <param name="resistanceVisibility"></param>
	/// <param name="totaltimeIsVisible"></param>
	/// <returns></returns>
	private static ITableHeaderModel CreateTableHeaderModel_XCRX
	(
		bool capacitiveVisibility,
		bool resistanceVisibility,
		bool totaltimeIsVisible
	)
	{
		// TotalTime is filled here, but the header writers print the literal "Absolute Timestamp"
		// for that column instead.
		return new XCRX_TableHeaderModel
		{
			No = XCRXConstants.No,
			Timestamp = XCRXConstants.Timestamp,
			Temperature = XCRXConstants.Temperature,
			Capacitive = XCRXConstants.Capacitive,
			Resistance = XCRXConstants.Resistance,
			CapacitiveVisibility = capacitiveVisibility,
			ResistanceVisibility = resistanceVisibility,
			TotalTime = XCRXConstants.TotalTime,
			TotalTimeIsVisible = totaltimeIsVisible
		};
	}

	/// <summary>
	/// Write XCRX excel table header values according to TableHeaderModel
	/// </summary>
	/// <param name="tableHeaderModel"></param>
	private void WriteExcelTableHeader_XCRX
	(
		XCRX_TableHeaderModel tableHeaderModel
	)
	{
		// Excel columns are 1-based. The header goes on whatever row ExcelLogger.RowIndex
		// currently points at.
		ExcelLogger.ColumnIndex = 1;
		// Each sheet header cell gets a matching DataTable column with the value type later stored
		// in it: Int32 for the counter, string for the time, double for the measurements.
		dataTable.Columns.Add(tableHeaderModel.No, typeof(Int32));

		ExcelLogger.Worksheet.Cell(ExcelLogger.RowIndex, ExcelLogger.ColumnIndex).Value
				  = tableHeaderModel.No;
		ExcelLogger.Worksheet.Cell(ExcelLogger.RowIndex, ExcelLogger.ColumnIndex).Style.Font.Bold = true;
		ExcelLogger.ColumnIndex++;
		dataTable.Columns.Add(tableHeaderModel.Timestamp, typeof(string));
		ExcelLogger.Worksheet.Cell(ExcelLogger.RowIndex, ExcelLogger.ColumnIndex).Value
					= tableHeaderModel.Timestamp;
		ExcelLogger.Worksheet.Cell(ExcelLogger.RowIndex, ExcelLogger.ColumnIndex).Style.Font.Bold = true;
		ExcelLogger.ColumnIndex++;
		dataTable.Columns.Add(tableHeaderModel.Temperature, typeof(double));
		ExcelLogger.Worksheet.Cell(ExcelLogger.RowIndex, ExcelLogger.ColumnIndex).Value
					= tableHeaderModel.Temperature;
		ExcelLogger.Worksheet.Cell(ExcelLogger.RowIndex, ExcelLogger.ColumnIndex).Style.Font.Bold = true;
		ExcelLogger.ColumnIndex++;
		// With all three flags set there are six columns, A to F. With none set there are three, A
		// to C.
		if (tableHeaderModel.CapacitiveVisibility)
		{
			dataTable.Columns.Add(tableHeaderModel.Capacitive, typeof(double));
			ExcelLogger.Worksheet.Cell(ExcelLogger.RowIndex, ExcelLogger.ColumnIndex).Value
						= tableHeaderModel.Capacitive;
			ExcelLogger.Worksheet.Cell(ExcelLogger.RowIndex, ExcelLogger.ColumnIndex).Style.Font.Bold = true;
			ExcelLogger.ColumnIndex++;
		}
		if (tableHeaderModel.ResistanceVisibility)
		{
			dataTable.Columns.Add(tableHeaderModel.Resistance, typeof(double));
			ExcelLogger.Worksheet.Cell(ExcelLogger.RowIndex, ExcelLogger.ColumnIndex).Value
						= tableHeaderModel.Resistance;
			ExcelLogger.Worksheet.Cell(ExcelLogger.RowIndex, ExcelLogger.ColumnIndex).Style.Font.Bold = true;
			ExcelLogger.ColumnIndex++;
		}
		// ColumnIndex is not advanced here because no column follows the last one.
		if (tableHeaderModel.TotalTimeIsVisible)
		{
			dataTable.Columns.Add("Absolute Timestamp", typeof(string));
			ExcelLogger.Worksheet.Cell(ExcelLogger.RowIndex, ExcelLogger.ColumnIndex).Value
						= "Absolute Timestamp";
			ExcelLogger.Worksheet.Cell(ExcelLogger.RowIndex, ExcelLogger.ColumnIndex).Style.Font.Bold = true;
		}
		ExcelLogger.Worksheet.Columns().AdjustToContents();
		// Moves the cursor so that data insertion starts on the row directly below the header.
		ExcelLogger.RowIndex++;
	}

	/// <summary>
	/// Write XCRX Excel measurement data values according to TableHeaderModel
	/// </summary>
	/// <param name="tableHeaderModel"></param>
	/// <param name="data"></param>
	private void WriteExcelMeasurementData_XCRX(
		XCRX_TableHeaderModel tableHeaderModel,
		List<TMeasurementItem> data
	)
	{
		foreach (TMeasurementItem tmi in data)
		{
			// If an item is not an XCRXSensorMeasurementItem, d is null and the first member
			// access throws a NullReferenceException.
			XCRXSensorMeasurementItem d = (tmi as XCRXSensorMeasurementItem)!;

			DataRow dataRow = dataTable.NewRow();
			// count is a 1-based column position and count - 1 is the DataRow slot. It only
			// advances for columns that exist, so hidden columns leave no gaps and rows match the
			// header writer.
			int count = 1;
			dataRow[count - 1] = d.Count;
			count++;
			// The decimal point before the milliseconds becomes a comma, so a TS of 01:02:03.045
			// is stored as "01:02:03,045".
			dataRow[count - 1] = d.TS.ToString("hh\\:mm\\:ss\\.fff").Replace('.', ',');
			count++;
			dataRow[count - 1] = d.SensorTemp;
			count++;
			if (tableHeaderModel.CapacitiveVisibility)
			{
				dataRow[count - 1] = d.Capacitive;
				count++;
			}
			if (tableHeaderModel.ResistanceVisibility)
			{
				dataRow[count - 1] = d.Resistance;
				count++;
			}
			if (tableHeaderModel.TotalTimeIsVisible)
			{
				dataRow[count - 1] = d.TimeStamp.ToString("dd.MM.yyyy HH:mm:ss,fff");
			}
			dataTable.Rows.Add(dataRow);
		}
		// Inserts all collected rows in one call, starting at column A of the row after the
		// header.
		ExcelLogger.Worksheet.Cell($"A{ExcelLogger.RowIndex}").InsertData(dataTable);
		// Applies a one-decimal format with thousands grouping to column 3, the temperature, on
		// rows 1 through RowIndex + data.Count. With RowIndex 5 and 10 items that is rows 1 to 15,
		// which includes the metadata and header rows.
		for (int i = 1; i <= ExcelLogger.RowIndex + data.Count; i++)
		{
			ExcelLogger.Worksheet.Cell(i, 3).Style.NumberFormat.Format = "#,#0.0";
		}
		ExcelLogger.Worksheet.Columns().AdjustToContents();
	}
	/// <summary>
	/// create Excel files
	/// </summary>
	/// <param name="fileName"></param>
	/// <param name="dateTime"></param>
	/// <param name="logOperator"></param>
	/// <param name="logDescription"></param>
	/// <param name="data"></param>
	/// <exception cref="InvalidOperationException"></exception>
	public override void CreateExcel
	(
		string fileName,
		string dateTime,
		string logOperator,
		string logDescription,
		List<TMeasurementItem> data
	)
	{
		// UpdateMetadata runs first so that the three values passed in here override what it sets.
		UpdateMetadata();
		this.fileName = fileName;
		dataTable = new DataTable();
		dataTable.Clear();

		MetaData.DateTime = dateTime;
		MetaData.LogOperator = logOperator;
		MetaData.LogDescription = logDescription;
		// The workbook is created before the try, so the finally below disposes it even when the
		// header check throws and nothing is saved.
		ExcelLogger.CreateExcel(fileName, MetaData);

		try
		{
			if (TableHeader == null)
				throw new InvalidOperationException();

			WriteExcelTableHeader_XCRX((XCRX_TableHeaderModel)TableHeader);
			WriteExcelMeasurementData_XCRX((XCRX_TableHeaderModel)TableHeader, data);

			ExcelLogger.SaveExcel(fileName);
		}
		finally
		{
			ExcelLogger.Workbook.Dispose();
		}
	}

	#endregion

	#region CreateCsv
	/// <summary>
	/// Write XCRX csv file table header according to TableHeaderModel
	/// </summary>
	/// <param name="tableHeaderModel"></param>
	private void WriteCsvTableHeader_XCRX(XCRX_TableHeaderModel tableHeaderModel)
	{
		// The header columns are joined by semicolons in the same order and under the same flags
		// as WriteCsvMeasurementData_XCRX.
		CsvLogger.CsvStringBuilder.Append($"{tableHeaderModel.No}");
		CsvLogger.CsvStringBuilder.Append($";{tableHeaderModel.Timestamp}");
		CsvLogger.CsvStringBuilder.Append($";{tableHeaderModel.Temperature}");
		if (tableHeaderModel.CapacitiveVisibility)
		{
			CsvLogger.CsvStringBuilder.Append($";{tableHeaderModel.Capacitive}");
		}
		if (tableHeaderModel.ResistanceVisibility)
		{
			CsvLogger.CsvStringBuilder.Append($";{tableHeaderModel.Resistance}");
		}
		if (tableHeaderModel.TotalTimeIsVisible)
		{
			CsvLogger.CsvStringBuilder.Append($";Absolute Timestamp");
		}
		CsvLogger.CsvStringBuilder.AppendLine();
	}
	/// <summary>
	/// Writes one CSV line per item. Temperature uses de-DE formatting, so 1234.56 becomes
	/// "1.234,6". Capacitive and Resistance use plain ToString under the current culture.
	/// </summary>
	private void WriteCsvMeasurementData_XCRX(
		XCRX_TableHeaderModel tableHeaderModel,
		List<TMeasurementItem> data
	)
	{
		foreach (TMeasurementItem tmi in data)
		{
			XCRXSensorMeasurementItem d = (tmi as XCRXSensorMeasurementItem)!;
			CsvLogger.CsvStringBuilder.Append($"{d.Count}");
			CsvLogger.CsvStringBuilder.Append($";{d.TS.ToString("hh\\:mm\\:ss\\.fff").Replace('.', ',')}");
			CsvLogger.CsvStringBuilder.Append($";{d.SensorTemp.ToString("#,#0.0", new System.Globalization.CultureInfo("de-DE"))}");
			if (tableHeaderModel.CapacitiveVisibility)
			{
				CsvLogger.CsvStringBuilder.Append($";{d.Capacitive}");
			}
			if (tableHeaderModel.ResistanceVisibility)
			{
				CsvLogger.CsvStringBuilder.Append($";{d.Resistance}");
			}
			if (tableHeaderModel.TotalTimeIsVisible)
			{
				CsvLogger.CsvStringBuilder.Append($";{d.TimeStamp.ToString("dd.MM.yyyy HH:mm:ss,fff")}");
			}
			CsvLogger.CsvStringBuilder.AppendLine();
		}
	}

	/// <summary>
	/// create Csv files
	/// </summary>
	/// <param name="fileName"></param>
	/// <param name="dateTime"></param>
	/// <param name="logOperator"></param>
	/// <param name="logDescription"></param>
	/// <param name="data"></param>
	/// <exception cref="InvalidOperationException"></exception>
	public override void CreateCsv
	(
		string fileName,
		string dateTime,
		string logOperator,
		string logDescription,
		List<TMeasurementItem> data
	)
	{
		UpdateMetadata();

		MetaData.DateTime = dateTime;
		MetaData.LogOperator = logOperator;
		MetaData.LogDescription = logDescription;
		// Empties the shared CSV buffer first so text from an earlier export does not lead this
		// file.
		CsvLogger.Clear();
		CsvLogger.CreateCsvMetadata(MetaData);

		// If this throws, the metadata is already in the buffer but no file is written.
		if (TableHeader == null)
			throw new InvalidOperationException();

		WriteCsvTableHeader_XCRX((XCRX_TableHeaderModel)TableHeader);
		WriteCsvMeasurementData_XCRX((XCRX_TableHeaderModel)TableHeader, data);

		CsvLogger.WriteCsv(fileName);
	}
	#endregion

	#region CreateTestSuite
	/// <summary>
	/// create Test suite ts file for the CreateTestSuite window
	/// </summary>
	/// <param name="sensorType"></param>
	/// <param name="sampleRate"></param>
	/// <param name="fileName"></param>
	/// <param name="data"></param>
	public override void CreateTestSuite
	(
		SensorType sensorType,
		int sampleRate,
		string fileName,
		List<TMeasurementItem> data
	)
	{
		UpdateMetadata();
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		// The file layout is one metadata block, one table header, and then one formatted line per
		// item.
		string tsMetaData = XCRXResultTsFormatter.GetTestSuiteMetaData_CS(sampleRate, sensorType);
		stringBuilder.AppendLine(tsMetaData);
		string tsTableHeader = XCRXResultTsFormatter.GetTestSuiteTableHeader(sensorType);
		stringBuilder.AppendLine(tsTableHeader);
		foreach (TMeasurementItem tmi in data)
		{
			XCRXSensorMeasurementItem d = (tmi as XCRXSensorMeasurementItem)!;
			// The long casts drop any fractional part of Capacitive and Resistance, so 12.9
			// becomes 12.
			XCRX_OutputValue oValue = new XCRX_OutputValue
			(
				(long)d.Capacitive,
				(long)d.Resistance,
				d.SensorTemp
			);
			stringBuilder.AppendLine
			(
				XCRXResultTsFormatter.FormatOutputValueToTestSuite(d.TS, oValue)
			);
		}
		// Replaces any existing file, writing UTF-8 text with a byte-order mark.
		System.IO.File.WriteAllText(fileName, stringBuilder.ToString(), System.Text.Encoding.UTF8);
	}
	#endregion
}
