/*
 * Reads and manages the sensor logging archive, where each recording is three sibling files
 * sharing a base name, with the extensions .vm, .chart and .log, in the folder set by
 * ViewModelLogPath. GetArchiveData scans that folder and reads each view-model file through
 * GetModelData and the small Get accessors, then builds one result for each complete set. The
 * removal methods delete files, and ClearEmptyLogs rescans the folder afterwards. The logging mode
 * setting is also parsed here to decide whether logging is on. JSON is handled as loosely typed
 * dictionaries, and nested objects are read back by turning them into text and parsing again.
 */
using ControlSoftware.Helper.Settings;
using ControlSoftware.ViewModels;
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using Newtonsoft.Json;

namespace ControlSoftware.Models.Helper
{
    public static class SensorViewModelLoggingHelperStatic
    {
        /// <summary>
        /// Treats each line as one JSON object and skips lines that deserialize to null; any
        /// exception discards everything and returns an empty list, so one bad line empties the
        /// whole result.
        /// </summary>
        public static List<T> ToMeasurementItems<T>(string[] chartLines) where T : ISensorMeasurementItem
        {
            List<T> items = [];
            try
            {
                foreach (string item in chartLines)
                {
                    T? model = JsonConvert.DeserializeObject<T>(item);
                    if (model != null)
                        items.Add(model);
                }
            }
            catch
            {
                return [];
            }
            return items;
        }

        /// <summary>
        /// Extension form that reads the whole file as lines; File.ReadAllLines runs outside the
        /// parser's catch, so an error reading the file still throws.
        /// </summary>
        public static List<T> ToMeasurementItems<T>(this string fileName) where T : ISensorMeasurementItem
        {
            ArgumentNullException.ThrowIfNull(fileName, nameof(fileName));

            return ToMeasurementItems<T>(File.ReadAllLines(fileName));
        }

        public static Dictionary<string, object?> GetJsonObjects(string fullFilePath)
        {
            ArgumentNullException.ThrowIfNull(fullFilePath, nameof(fullFilePath));

            // Nested objects come back as JSON tokens, so callers read them with ToString and
            // parse again; content that deserializes to null gives null.
            return JsonConvert.DeserializeObject<Dictionary<string, object?>>(File.ReadAllText(fullFilePath));
        }

        public static string GetPath(ISettingsService settingsService)
        {
            ArgumentNullException.ThrowIfNull(settingsService, nameof(settingsService));

            // The archive folder is the log path setting, which resolves to the default path
            // unless a non-empty changed value was saved.
            return settingsService.GetStringValue(SettingsKey.ViewModelLogPath);
        }

        public static void SetPath(ISettingsService settingsService, string path)
        {
            ArgumentNullException.ThrowIfNull(settingsService, nameof(settingsService));
            ArgumentException.ThrowIfNullOrEmpty(path, nameof(path));

            // Saves at once and marks the entry Changed, so later reads return this path; the
            // returned view model is not used.
            settingsService.SaveSettings(SettingsKey.ViewModelLogPath, path);
        }

        public static string GetFullFileName(SensorViewModelLoggingType sensorViewModelLoggingType, ISettingsService settingsService, string fileName)
        {
            ArgumentNullException.ThrowIfNull(fileName, nameof(fileName));

            string path = string.Empty;
            string fullFileName = string.Empty;

            // All three types share one folder and differ only in extension; for example, Log with
            // the name "run1" gives <path>/run1.log. A value outside the enum leaves the result
            // empty.
            switch (sensorViewModelLoggingType)
            {
                case SensorViewModelLoggingType.Chart:
                    path = settingsService.GetStringValue(SettingsKey.ViewModelLogPath);
                    fullFileName = Path.Combine(path, fileName + ".chart");
                    break;

                case SensorViewModelLoggingType.Log:
                    path = settingsService.GetStringValue(SettingsKey.ViewModelLogPath);
                    fullFileName = Path.Combine(path, fileName + ".log");
                    break;

                case SensorViewModelLoggingType.ViewModel:
                    path = settingsService.GetStringValue(SettingsKey.ViewModelLogPath);
                    fullFileName = Path.Combine(path, fileName + ".vm");
                    break;
            }
            return fullFileName;
        }

        public static DateTimeOffset GetTimeStamp(Dictionary<string, object?> jsonObject)
        {
            // A null map or a missing key gives the default DateTimeOffset, which is its minimum
            // value.
            if (jsonObject == null)
                return new DateTimeOffset();

            if (jsonObject.ContainsKey(SensorViewModelLoggingHelperConstants.jsonPropTimestamp))
            {
                // An unparsable or null timestamp leaves dtO at its default, the same result as a
                // missing key.
                _ = DateTimeOffset.TryParse(jsonObject[SensorViewModelLoggingHelperConstants.jsonPropTimestamp]?.ToString(), out DateTimeOffset dtO);
                return dtO;
            }

            return new DateTimeOffset();
        }

        public static int GetSensorNo(Dictionary<string, object?> jsonObject)
        {
            if (jsonObject == null)
                return 0;

            if (!jsonObject.ContainsKey(SensorViewModelLoggingHelperConstants.jsonPropSensorNo))
                return 0;

            // The value is turned into text and parsed as JSON, so a stored 42 becomes "42" and
            // then 42; a null value is read as "0".
            return JsonConvert.DeserializeObject<int>(jsonObject[SensorViewModelLoggingHelperConstants.jsonPropSensorNo]?.ToString() ?? "0");
        }

        public static string GetSensorName(Dictionary<string, object?> jsonObject)
        {
            if (jsonObject == null)
                return string.Empty;

            if (!jsonObject.ContainsKey(SensorViewModelLoggingHelperConstants.jsonPropSensorName))
                return string.Empty;

            // A missing key or a null value gives an empty string.
            return jsonObject[SensorViewModelLoggingHelperConstants.jsonPropSensorName]?.ToString() ?? string.Empty;
        }
        public static UcSensorDataViewModel GetMetaData(Dictionary<string, object?> jsonObject)
        {
            ArgumentNullException.ThrowIfNull(jsonObject, nameof(jsonObject));

            // The metadata is stored as a nested JSON object; its text form is deserialized into a
            // new view model, and a missing or null entry gives an empty one.
            string? data = jsonObject.ContainsKey(SensorViewModelLoggingHelperConstants.jsonPropSensorMetaData) ? jsonObject[SensorViewModelLoggingHelperConstants.jsonPropSensorMetaData]?.ToString() : null;

            if (data is null)
                return new UcSensorDataViewModel();

            return JsonConvert.DeserializeObject<UcSensorDataViewModel>(data) ?? new UcSensorDataViewModel();
        }

        private static bool HasAtLeastOneLine(string filePath)
        {
            using StreamReader reader = new(filePath);
            // Reads only the first line. An empty file gives false, while a file holding just a
            // line break gives true, because ReadLine then returns an empty string.
            return reader.ReadLine() != null;
        }

        /// <summary>
        /// Get the archive data by internal settingsService
        /// </summary>
        /// <param name="settingsService"></param>
        /// <returns></returns>
        public static List<SensorViewModelLoggingFileResult> GetArchiveData(ISettingsService settingsService)
        {
            ArgumentNullException.ThrowIfNull(settingsService, nameof(settingsService));

            List<SensorViewModelLoggingFileResult> result = [];

            try
            {
                string path = GetPath(settingsService);
                // Files are first filtered by the shared extension constant; the later check keeps
                // only names whose extension is exactly ".vm", case-sensitive.
                string[] files = Directory.GetFiles(path).Where(f => f.EndsWith(SensorViewModelLoggingHelperConstants.ViewModelFileNameExt)).ToArray();

                foreach (string file in files)
                {
                    string fileName = Path.GetFileNameWithoutExtension(file);

                    if (Path.GetExtension(file) == ".vm")
                    {
                        string chartFile = Path.Combine(path, fileName + ".chart");
                        string logFile = Path.Combine(path, fileName + ".log");
                        bool bFileChartExists = File.Exists(chartFile);
                        bool bFileLogExists = File.Exists(logFile);

                        // A set that lacks either sibling file is left out of the result.
                        if (bFileChartExists && bFileLogExists)
                        {
                            // A failure while reading or parsing this set skips only this set.
                            try
                            {
                                bool hasLogLines = HasAtLeastOneLine(logFile);
                                bool hasChartLines = HasAtLeastOneLine(chartFile);

                                Dictionary<string, object?> jsonObject = GetModelData(file);

                                DateTimeOffset dtO = GetTimeStamp(jsonObject);
                                UcSensorDataViewModel metaData = GetMetaData(jsonObject);
                                // Sensor name and type come from the nested metadata, not from the
                                // top-level name key that GetSensorName reads.
                                string sensorName = metaData.SensorName;
                                SensorType sensorType = metaData.SensorType;

                                result.Add(new SensorViewModelLoggingFileResult
                                {
                                    FileName = fileName,
                                    TimeStamp = dtO,
                                    SensorName = sensorName,
                                    SensorType = sensorType,
                                    VmFileName = file,
                                    ChartFileName = chartFile,
                                    LogFileName = logFile,
                                    HasLogLines = hasLogLines,
                                    HasChartLines = hasChartLines
                                });
                            }
                            catch
                            {
                            }
                        }

                    }
                }
            }
            catch
            {
            }

            // If listing the folder throws, the outer catch returns an empty list, or whatever had
            // been gathered before the failure.
            return result;
        }

        internal static (bool AllFilesPresent, string[] MissedFilesNames) AreAllFilesPresent(SensorViewModelLoggingFileResult input)
        {
            ArgumentNullException.ThrowIfNull(input, nameof(input));

            try
            {
                List<string> missingFiles = [];
                // Checks all three paths and reports each missing one by name; for example, a
                // deleted log file gives (false, [LogFileName]).
                if (!File.Exists(input.VmFileName))
                    missingFiles.Add(input.VmFileName);

                if (!File.Exists(input.ChartFileName))
                    missingFiles.Add(input.ChartFileName);

                if (!File.Exists(input.LogFileName))
                    missingFiles.Add(input.LogFileName);

                bool result = missingFiles.Count == 0;

                return (result, missingFiles.ToArray());
            }
            catch (Exception ex)
            {
                // On an exception, the second element holds the exception message instead of a
                // file name.
                return (false, [ex.Message]);
            }
        }

        /// <summary>
        /// Search inside and retrieve the sub json object depending on the keyname property
        /// </summary>
        /// <param name="jsonObjects"></param>
        /// <param name="keyName"></param>
        /// <returns></returns>
        private static Dictionary<string, object?> TryGetJsonObjectsByKey(Dictionary<string, object?> jsonObjects, string keyName)
        {
            ArgumentNullException.ThrowIfNull(jsonObjects, nameof(jsonObjects));
            ArgumentNullException.ThrowIfNull(keyName, nameof(keyName));

            // The nested value is turned back into JSON text and parsed as a dictionary; a missing
            // key, or content that deserializes to null, gives an empty dictionary.
            if (jsonObjects.TryGetValue(keyName, out var value))
            {
                var result = JsonConvert.DeserializeObject<Dictionary<string, object?>>(value.ToString() ?? string.Empty) ?? [];

                return result;
            }
            else
            {
                return [];
            }
        }

        /// <summary>
        /// Removes all of the dev files inside the archive folder
        /// </summary>
        /// <param name="settingsService"></param>
        /// <returns></returns>
        internal static void ClearArchive(ISettingsService settingsService)
        {
            ArgumentNullException.ThrowIfNull(settingsService, nameof(settingsService));

            // Deletes every file directly inside the log folder, whatever its extension; files in
            // subfolders are not touched, and a failing delete throws and stops the loop.
            string[] files = Directory.GetFiles(GetPath(settingsService));

            foreach (string file in files)
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Clean the archive by delete the files that has NO LOGS ONLY
        /// </summary>
        /// <param name="settingsService"></param>
        /// <param name="inputItems"></param>
        /// <returns></returns>
        internal static List<SensorViewModelLoggingFileResult> ClearEmptyLogs(ISettingsService settingsService, List<SensorViewModelLoggingFileResult> inputItems)
        {
            ArgumentNullException.ThrowIfNull(settingsService, nameof(settingsService));
            ArgumentNullException.ThrowIfNull(inputItems, nameof(inputItems));

            // The filtered items are copied to a list first. The archive is rescanned afterwards,
            // so the result shows what remains on disk, not the input.
            foreach (SensorViewModelLoggingFileResult item in inputItems.Where(c => !c.HasLogLines).ToList())
            {
                RemoveArchiveItem(settingsService, item);
            }

            return GetArchiveData(settingsService);
        }

        internal static int GetSampleRate(Dictionary<string, object?> jsonObject)
        {
            try
            {
                if (jsonObject == null)
                    return 0;

                // Reads a top-level "sampleRate" entry; a null map, a missing entry or any parse
                // failure gives 0.
                if (!jsonObject.ContainsKey("sampleRate"))
                    return 0;

                return JsonConvert.DeserializeObject<int>(jsonObject["sampleRate"]?.ToString() ?? "0");
            }
            catch
            {
                return 0;
            }
        }

        internal static void RemoveArchiveItem(ISettingsService settingsService, SensorViewModelLoggingFileResult sensorViewModelLoggingFileResult)
        {
            ArgumentNullException.ThrowIfNull(settingsService, nameof(settingsService));
            ArgumentNullException.ThrowIfNull(sensorViewModelLoggingFileResult, nameof(sensorViewModelLoggingFileResult));

            // Deletes the three files in order; File.Delete does nothing for a file that does not
            // exist, but any other failure throws and leaves the later files in place.
            File.Delete(sensorViewModelLoggingFileResult.VmFileName);
            File.Delete(sensorViewModelLoggingFileResult.ChartFileName);
            File.Delete(sensorViewModelLoggingFileResult.LogFileName);

        }

        public static ViewModelLoggingMode ToLoggingMode(ISettingsService settingsService)
        {
            ArgumentNullException.ThrowIfNull(settingsService, nameof(settingsService));

            int value = settingsService.GetIntValue(SettingsKey.ViewModelLoggingMode);

            // Values outside 0 to 2 map to Disabled, and unparsable settings are read as 0, which
            // also maps to Disabled; for example, a stored "5" gives Disabled.
            return value switch
            {
                0 => ViewModelLoggingMode.Disabled,
                1 => ViewModelLoggingMode.Development,
                2 => ViewModelLoggingMode.Full,
                _ => ViewModelLoggingMode.Disabled,
            };
        }

        /// <summary>
        /// Calculated if it the logging is enabled or not
        /// </summary>
        /// <param name="loggingMode"></param>
        /// <returns></returns>
        public static bool IsLoggingEnabled(ViewModelLoggingMode loggingMode)
        {
            // Development mode logs only when the application runs in dev mode; Full always logs.
            return loggingMode switch
            {
                ViewModelLoggingMode.Disabled => false,
                ViewModelLoggingMode.Development => AppMode.IsDevMode,
                ViewModelLoggingMode.Full => true,
                _ => false
            };
        }

        /// <summary>
        /// Calculated if it the logging is enabled or not
        /// </summary>
        /// <param name="settingsService"></param>
        /// <returns></returns>
        public static bool IsLoggingEnabled(ISettingsService settingsService)
        {
            ArgumentNullException.ThrowIfNull(settingsService, nameof(settingsService));

            // The default setting "1" resolves to Development here, so logging then depends on dev
            // mode.
            ViewModelLoggingMode loggingMode = ToLoggingMode(settingsService);

            return IsLoggingEnabled(loggingMode);
        }

        public static Dictionary<string, object?> GetModelData(string fileName)
        {
            ArgumentException.ThrowIfNullOrEmpty(fileName, nameof(fileName));

            var jsonObjects = GetJsonObjects(fileName);
            Dictionary<string, object?> jsonObject = [];

            if (jsonObjects is not null && jsonObjects.Count > 0)
            {
                // The wrapper is recognised only when both the metadata key and the model key are
                // present; the model entry is then unwrapped into a dictionary.
                if (jsonObjects.ContainsKey(ExportImportJsonFileHelperBaseConstants.jsonPropMetadata) && jsonObjects.ContainsKey(ExportImportJsonFileHelperBaseConstants.jsonPropModel))
                {
                    // Metadata/model wrapper: unwrap model
                    jsonObject = TryGetJsonObjectsByKey(jsonObjects, ExportImportJsonFileHelperBaseConstants.jsonPropModel);
                }
                else
                {
                    // Legacy format: no metadata/model wrapper, pass through as-is
                    jsonObject = jsonObjects;
                }
            }

            // File content that deserializes to null or to an empty object gives an empty
            // dictionary, and the Get accessors then return their defaults.
            return jsonObject;
        }

        /// <summary>
        /// Selects the file extension GetFullFileName uses: .vm, .chart or .log.
        /// </summary>
        public enum SensorViewModelLoggingType
        {
            ViewModel,
            Chart,
            Log
        }

        /// <summary>
        /// Stored in settings as 0, 1 and 2 in this order, as ToLoggingMode reads them.
        /// </summary>
        public enum ViewModelLoggingMode
        {
            Disabled,
            Development,
            Full
        }
    }
}
