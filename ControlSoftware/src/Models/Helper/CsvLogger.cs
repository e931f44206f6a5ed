/*
 * Accumulates semicolon-separated rows in a StringBuilder and saves them as one UTF-8 file.
 * CreateCsvMetadata appends key;value header rows from a MetaDataLoggingModel and ends with an
 * empty line. CsvStringBuilder is public, so more rows can be added to the same builder before
 * WriteCsv saves the whole text. Clear starts a fresh builder for the next log.
 */
using ControlSoftware.ViewModels;
using System;
using System.Text;

namespace ControlSoftware.Models.Helper;

public class CsvLogger<TMeasurementItem> where TMeasurementItem : ISensorMeasurementItem
{
    private readonly IUcSensorDataViewModel _ucSensorDataViewModel;

    public StringBuilder CsvStringBuilder { get; private set; }

    public CsvLogger(IUcSensorDataViewModel ucSensorDataViewModel)
    {
        CsvStringBuilder = new StringBuilder();
        // Required because CreateCsvMetadata reads its HasMeasurementMode flag.
        _ucSensorDataViewModel = ucSensorDataViewModel ?? throw new ArgumentNullException(nameof(ucSensorDataViewModel));
    }

    public void CreateCsvMetadata(MetaDataLoggingModel metaData)
    {
        CsvStringBuilder.AppendLine($"Date;{metaData.DateTime}");
        CsvStringBuilder.AppendLine($"{Properties.I18N.UcSensorDataViewName};{metaData.SensorName}");

        if (_ucSensorDataViewModel.HasMeasurementMode)
        {
            CsvStringBuilder.AppendLine($"{Properties.I18N.UcSensorDataViewMeasurementMode};{metaData.MeasurementMode}");
        }

        // Each version row is written only when its validity flag is set, so the number of header
        // rows varies.
        if (metaData.FirmwareVersionIsValid)
        {
            CsvStringBuilder.AppendLine($"{Properties.I18N.UcSensorDataViewFirmwareVersion};{metaData.FirmwareVersion}");
        }

        if (metaData.ProtocolVersionIsValid)
        {
            CsvStringBuilder.AppendLine($"{Properties.I18N.UcSensorDataViewProtocolVersion};{metaData.ProtocolVersion}");
        }

        if (metaData.HardwareVersionIsValid)
        {
            CsvStringBuilder.AppendLine($"{Properties.I18N.UcSensorDataViewHardwareVersion};{metaData.HardwareVersion}");
        }

        CsvStringBuilder.AppendLine($"{Properties.I18N.UcSensorDataViewInterfaceVoltage};{metaData.InterfaceVoltage}");
        CsvStringBuilder.AppendLine($"{Properties.I18N.UcSensorDataViewTransmissionType};{metaData.TransmissionType}");
        // Only the two free-text fields go through Quote; an operator typed as a"b is written as
        // "a""b", while all other values go out unquoted.
        CsvStringBuilder.AppendLine($"Operator;{Quote(metaData.LogOperator)}");
        CsvStringBuilder.AppendLine($"Description;{Quote(metaData.LogDescription)}");
        CsvStringBuilder.AppendLine();
    }

    /// <summary>
    /// Quotes free text that holds a separator, a quote or a line break, so it stays one field
    /// </summary>
    private static string Quote(string text) =>
        text is not null && text.IndexOfAny([';', '"', '\r', '\n']) >= 0 ? $"\"{text.Replace("\"", "\"\"")}\"" : text;

    public void WriteCsv(string fileName)
    {
        var csvString = CsvStringBuilder.ToString();
        // Replaces any existing file, and Encoding.UTF8 writes a byte-order mark before the text.
        System.IO.File.WriteAllText(fileName, csvString, Encoding.UTF8);
    }

    internal void Clear()
    {
        // A new builder is assigned rather than emptied, so a reference taken earlier from
        // CsvStringBuilder keeps its old content.
        CsvStringBuilder = new StringBuilder();
    }
}
