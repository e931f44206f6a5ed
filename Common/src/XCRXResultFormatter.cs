/*
 * Builds tab-separated text for LCRX, QCRX and QCRA sensor readings: a five-column header and a
 * matching row of wall-clock time, elapsed time, then temperature, capacitive and resistance
 * values taken from the output value.
 */
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;

namespace Common
{
    public static class XCRXResultFormatter
    {
        public static string GetTableHeader(SensorType sensorType)
        {
            // Any other sensor type throws NotImplementedException.
            if (sensorType is not SensorType.LCRX && sensorType is not SensorType.QCRX && sensorType is not SensorType.QCRA)
            {
                throw new NotImplementedException();
            }

            return "Time\tTimestamp\tTemperature\tCapacitive\tResistance";
        }

        public static string FormatOutputValue(DateTime actualTimeStamp, TimeSpan timeStamp, XCRX_OutputValue outputValue)
        {
            return $"{actualTimeStamp.ToString("dd.MM.yyyy HH:mm:ss.fff")}\t{timeStamp.ToString(@"d\.hh\:mm\:ss\.fff")}\t" +
                   $"{outputValue.Temperature}\t{outputValue.Capacitive}\t{outputValue.Resistance}";
        }
    }
}
