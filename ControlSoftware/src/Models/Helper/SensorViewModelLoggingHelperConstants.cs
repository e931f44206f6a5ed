/*
 * Constants for sensor view-model logging: file-name extensions that tell view-model, chart and
 * log files apart, and JSON property names for sensor metadata, number, name and timestamp.
 */
using ControlSoftware.ViewModels;
using Newtonsoft.Json;

namespace ControlSoftware.Models.Helper
{
    public static class SensorViewModelLoggingHelperConstants
    {
        /// <summary>
        /// Unlike DefaultJsonExtension, these values carry no leading dot.
        /// </summary>
        public const string ViewModelFileNameExt = "vm";
        public const string ChartFileNameExt = "chart";
        public const string LogFileNameExt = "log";

        // json property names
        public const string jsonPropSensorMetaData = "sensorMetaData";
        public const string jsonPropSensorNo = "sensorNo";
        public const string jsonPropSensorName = "name";
        public const string jsonPropTimestamp = "timeStamp";
    }
}
