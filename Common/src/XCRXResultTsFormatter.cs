/*
 * Test-suite counterpart of XCRXResultFormatter: metadata lines prefixed with '*' and a tab, a
 * four-column header, and rows that start with whole elapsed milliseconds. The two metadata
 * variants differ only in the source they name: the sensor interface with its serial number and
 * COM port, or the control software.
 */
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;

namespace Common
{
    public static class XCRXResultTsFormatter
    {
        public static string GetTestSuiteMetaData(string siSN, string siComPort, int sampleRate, string sensorSN, SensorType sensorType)
        {
            // CRLF separates lines with none after the last; the date is DateTime.Now to the
            // minute and the timeout is always written as 0.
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
            if (sensorType is not SensorType.LCRX && sensorType is not SensorType.QCRX && sensorType is not SensorType.QCRA)
            {
                throw new NotImplementedException();
            }

            return "Time(ms)\tTemperature\tCapacitive\tResistance";
        }

        public static string FormatOutputValueToTestSuite(TimeSpan timeStamp, XCRX_OutputValue outputValue)
        {
            // Temperature is read from the output value rather than passed in; 2.25 s elapsed
            // becomes 2250 in the first column.
            return $"{(long)timeStamp.TotalMilliseconds}\t{outputValue.Temperature}\t{outputValue.Capacitive}\t{outputValue.Resistance}";
        }
    }
}
