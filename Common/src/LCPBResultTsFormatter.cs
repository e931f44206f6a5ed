/*
 * Produces text for a test-suite file layout: metadata lines that each start with '*' and a tab,
 * then a header and rows whose first column is whole elapsed milliseconds rather than formatted
 * timestamps. One metadata variant names the sensor interface serial number and COM port. The
 * other names the control software.
 */
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;

namespace Common
{
    public static class LCPBResultTsFormatter
    {
        public static string GetTestSuiteMetaData(string siSN, string siComPort, int sampleRate, string sensorSN, SensorType sensorType)
        {
            // Lines are joined with CRLF and the last has none, so a following header needs its
            // own line break; the date is DateTime.Now at call time, to the minute, and the
            // timeout is always 0.
            return String.Empty +
                               "*\tMeasurement by GALLANIX SensorInterface " + siSN + "\r\n" +
                               $"*\tName: {sensorType}; {sensorSN}\r\n" +
                               "*\tDate: " + DateTime.Now.ToString("dd.MM.yyyy HH:mm") + "\r\n" +
                               $"*\tTrigger: Timer, {sampleRate}ms\r\n" +
                               "*\tTimeout: 0(s)\r\n" +
                               "*\tMetadata from: " + siComPort;
        }

        public static string GetTestSuiteMetaData_CS(int sampleRate, SensorType sensorType)
        {
            return String.Empty +
                               "*\tMeasurement by GALLANIX Control Software\r\n" +
                               $"*\tName: {sensorType}\r\n" +
                               "*\tDate: " + DateTime.Now.ToString("dd.MM.yyyy HH:mm") + "\r\n" +
                               $"*\tTrigger: Timer, {sampleRate}ms\r\n" +
                               "*\tTimeout: 0(s)\r\n" +
                               "*\tMetadata from: Control Software";
        }

        public static string GetTestSuiteTableHeader(SensorType sensorType)
        {
            // Accepts the same sensor types as LCPBResultFormatter.GetTableHeader; others throw.
            if (sensorType is not SensorType.CapFill96 && sensorType is not SensorType.CapFill25
                                                              && sensorType is not SensorType.Custom)
            {
                throw new NotImplementedException();
            }

            return "Time(ms)\tTemperature\tcapaTEC2 Raw\tcapaTEC2 Compensated\tcapaTEC4 Raw\tcapaTEC4 Compensated";
        }

        public static string FormatOutputValueToTestSuite(TimeSpan timeStamp, LCPB_OutputValue outputValue, double sensorTemperature)
        {
            // The cast to long truncates, so 1500.9 ms is written as 1500.
            return $"{(long)timeStamp.TotalMilliseconds}\t{sensorTemperature}\t" +
                $"{outputValue.capaTEC2.Raw}\t{outputValue.capaTEC2.Compensated}\t" +
                $"{outputValue.capaTEC4.Raw}\t{outputValue.capaTEC4.Compensated}";
        }
    }
}
