/*
 * Checks two helpers that need no device: the running counts and averages
 * SensorMeasurementItemService keeps as items are added, and the point list PwmHelper builds for a
 * PWM signal.
 */
using ControlSoftware.Models;
using ControlSoftware.Models.LCPB;
using ControlSoftware.Models.XCRX;
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;

namespace Program.Tests.Models
{
    public class HelperTests
    {
        [Fact]
        public void MeasurementItems_GetTimeSpans_AndTotalAndWindowAverages()
        {
            var service = new SensorMeasurementItemService<XCRXSensorMeasurementItem>();
            var start = new DateTime(2024, 1, 1);
            service.SetAvgWindowSize(2);
            for (int i = 0; i < 7; i++)
            {
                service.AddItem(new XCRXMeasurementItem(start, 20, new XCRX_OutputValue(1L << i, 2L << i, 20)), start.AddMilliseconds(100 * i), true);
            }

            var last = service.ActualSensorMeasurementItem;
            // all 7 values: 1..64 = 127; the window of 5 (the minimum) holds the last 5 items: 4..64 = 124
            Assert.Equal((7, 600.0, 100), (last.Count, last.TS.TotalMilliseconds, last.TsDiff));
            // Worked through: the capacitive average is 127 / 7 = 18.142 and the window average is
            // 124 / 5 = 24.8; the resistive values are twice as large, 254 / 7 = 36.286 and 248 /
            // 5 = 49.6; the expected values are rounded to two places.
            Assert.Equal((18.14, 24.8, 36.29, 49.6), (last.AvgCapacitive, last.AvgWinCapacitive, last.AvgResistive, last.AvgWinResistive));

            // After ClearList, the count and the averages start again from the first new item.
            service.ClearList();
            service.AddItem(new XCRXMeasurementItem(start, 20, new XCRX_OutputValue(9, 9, 20)), start, true);
            Assert.Equal((1, 9.0), (service.ActualSensorMeasurementItem.Count, service.ActualSensorMeasurementItem.AvgCapacitive));
        }

        [Fact]
        public void PwmSignal_HasItsDutyCycle_AndADoublePointAtEachEdge()
        {
            var points = PwmHelper.CalculatePwmDataPoints(25, PwmHelper.Frequencies.Hz1000, 2);
            var clamped = PwmHelper.CalculatePwmDataPoints(150, PwmHelper.Frequencies.Hz1000, 0);

            // The test expects two periods of 1000 points plus three, and 250 high points per
            // period plus one extra.
            Assert.Equal(2 * 1000 + 3, points.Count);
            Assert.Equal(2 * 250 + 1, points.Count(p => p.Value == 1));
            // Points 249 and 250 share an argument: this is the doubled point where the signal
            // drops at the end of the high phase.
            Assert.Equal(points[249].Argument, points[250].Argument);
            // A duty cycle above 100 is expected to give a signal that stays high for all 1000
            // points.
            Assert.All(clamped, p => Assert.Equal(1, p.Value));
            Assert.Equal(1000, clamped.Count);
        }
    }
}
