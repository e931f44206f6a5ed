/*
 * Builds tab-separated text for CapFill-type sensor readings: a fixed seven-column header and a
 * row with wall-clock time, elapsed time, temperature, then raw and compensated values of capaTEC2
 * and capaTEC4 in the header's order.
 */
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;

namespace Common
{
    public static class LCPBResultFormatter
    {
        public static string GetTableHeader(SensorType sensorType)
        {
            // Only CapFill96, CapFill25 and Custom share this column layout; any other sensor type
            // throws NotImplementedException.
            if (sensorType is not SensorType.CapFill96 && sensorType is not SensorType.CapFill25
                                                              && sensorType is not SensorType.Custom)
            {
                throw new NotImplementedException();
            }

            return "Time\tTimestamp\tTemperature\tcapaTEC2 Raw\tcapaTEC2 Compensated\tcapaTEC4 Raw\tcapaTEC4 Compensated";
        }

        public static string FormatOutputValue(DateTime actualTimeStamp, TimeSpan timeStamp,
            LCPB_OutputValue outputValue, double sensorTemperature)
        {
            // Elapsed time is written as days.hours:minutes:seconds.milliseconds, so 1 h 2 min 3.5
            // s becomes 0.01:02:03.500.
            return
                $"{actualTimeStamp.ToString("dd.MM.yyyy HH:mm:ss.fff")}\t{timeStamp.ToString(@"d\.hh\:mm\:ss\.fff")}\t{sensorTemperature}\t" +
                $"{outputValue.capaTEC2.Raw}\t{outputValue.capaTEC2.Compensated}\t" +
                $"{outputValue.capaTEC4.Raw}\t{outputValue.capaTEC4.Compensated}";
        }
    }
}
