/*
 * Builds a square-wave point list from a duty cycle, a sample count per period and a number of
 * periods. The duty cycle is clamped to 1 to 100 and the period count to at least 1. Each sample
 * is high until the duty boundary of its period and low after it. When the level changes, an extra
 * point at the previous argument is inserted so the edge is vertical.
 */
namespace ControlSoftware.Models.LCPB;

public static class PwmHelper
{
    //Frequenzy over 1s
    public enum Frequencies
    {
        /// <summary>
        /// Each value is the number of samples per period. Arguments are divided by it, so every
        /// period spans 1.0 on the argument axis whichever member is chosen.
        /// </summary>
        Hz100 = 100 * 100, // 10000,
        Hz250 = 1000 * 4, // 4000,
        Hz500 = 1000 * 2, // 2000,
        Hz750 = 1000 * 4 / 3, // 1333,
        Hz1000 = 1000 * 1, // 1000,
    }

    public static List<PwmDataPointModel> CalculatePwmDataPoints(int dutyCycle, Frequencies frequency, int count)
    {
        List<PwmDataPointModel> pwmDataPoints = [];

        // calculate data points using frequency and DutyCycle
        int frequencyAsNumber = (int)frequency;

        count = (count <= 0) ? 1 : count;

        if (dutyCycle <= 0)
        {
            dutyCycle = 1;
        }

        if (dutyCycle > 100)
        {
            dutyCycle = 100;
        }

        for (int numberCount = 1; numberCount <= count; numberCount++)
        {
            int from = frequencyAsNumber * numberCount - frequencyAsNumber + 1;
            int to = frequencyAsNumber * numberCount;

            // With 1000 samples and a duty cycle of 25, the first period gives dutyTo = 1000 -
            // 75*1000/100 = 250, so samples 1 to 250 are high and 251 to 1000 are low. Integer
            // division truncates, so with 1333 samples and 25% the boundary is 1333 - 999 = 334.
            int dutyTo = to - ((100 - dutyCycle) * frequencyAsNumber / 100);

            for (int i = from; i <= to; i++)
            {
                double value = (i <= dutyTo) ? 1 : 0;
                double argument = ((double)i - 1) / frequencyAsNumber;

                // ToString uses the current culture, so the decimal separator in Argument depends
                // on the machine.
                PwmDataPointModel pwmDataPoint = new()
                {
                    Argument = argument.ToString(),
                    Value = value,
                };

                // last data point
                PwmDataPointModel? lastDataPoint = null;

                if (pwmDataPoints.Count > 0)
                {
                    lastDataPoint = pwmDataPoints[^1];
                }

                // Wert ist nicht der gleiche, dann +/- 1 auf alten Wert <- Last
                // setze Value dannach
                if (lastDataPoint != null)
                {
                    // At sample 251 in the 1000-sample example, the point ("0.249", 0) is added
                    // before ("0.25", 0). The list therefore grows by one extra point per level
                    // change, and a duty cycle of 100 adds none.
                    if ((pwmDataPoint.Value == 0 && lastDataPoint.Value == 1) ||
                        (pwmDataPoint.Value == 1 && lastDataPoint.Value == 0))
                    {
                        pwmDataPoints.Add(new PwmDataPointModel()
                        {
                            Argument = lastDataPoint.Argument,
                            Value = pwmDataPoint.Value
                        });
                        pwmDataPoints.Add(pwmDataPoint);

                        continue;
                    }
                }

                // neue punkte - erhöhe und setzen des Wert
                pwmDataPoints.Add(pwmDataPoint);
            }
        }

        return pwmDataPoints;
    }
}
