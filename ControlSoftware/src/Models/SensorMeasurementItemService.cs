using ControlSoftware.Models.LCPB;
using ControlSoftware.Models.XCRX;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ControlSoftware.Models
{
    /// <summary>
    /// Builds one list of numbered, timestamped items for a single measurement stream. Every change
    /// to the list and the running sums happens under lockObject. ClearList resets both the list
    /// and the sums together.
    /// </summary>
    public class SensorMeasurementItemService<T> where T : ISensorMeasurementItem
    {
        public List<T> SensorMeasurementItems { get; private set; } = new List<T>();
        /// <summary>
        /// Represents the most recently added sensor measurement item in the service.
        /// </summary>
        /// <remarks>This property is set each time an item is successfully added via the AddItem
        /// method, making it useful for monitoring or displaying the latest measurement data. If no items have been
        /// added yet, the value will be null.</remarks>
        public T ActualSensorMeasurementItem { get; private set; }
        private object lockObject = new();
        /// <summary>
        /// Defaults to 5. SetAvgWindowSize keeps it between 5 and 1000.
        /// </summary>
        private int windowSize = 5;
        private int itemsCount;
        private double capaTEC2Sum;
        private double capaTEC2WinSum;
        private double capaTEC4Sum;
        private double capaTEC4WinSum;
        private double capacitiveSum;
        private double capacitiveWinSum;
        private double resistiveSum;
        private double resistiveWinSum;
        public SensorMeasurementItemService()
        {
        }
        /// <summary>
        /// Removes all items from the collection of sensor measurements.
        /// </summary>
        public void ClearList()
        {
            lock (lockObject)
            {
                SensorMeasurementItems.Clear();
                capaTEC2Sum = 0.0;
                capaTEC2WinSum = 0.0;
                capaTEC4Sum = 0.0;
                capaTEC4WinSum = 0.0;
                capacitiveSum = 0.0;
                capacitiveWinSum = 0.0;
                resistiveSum = 0.0;
                resistiveWinSum = 0.0;
                itemsCount = 0;
            }
        }
        public void SetAvgWindowSize(int windowSize)
        {
            lock (lockObject)
            {
                // Example: 3 becomes 5, 2000 becomes 1000, and 42 stays 42.
                this.windowSize = windowSize < 5 ? 5 : windowSize > 1000 ? 1000 : windowSize;
            }
        }
        /// <summary>
        /// Adds a new sensor measurement item to the collection, optionally including averaged calculations.
        /// </summary>
        /// <remarks>If averaging is enabled, the method calculates both total and windowed averages for
        /// sensor values and includes them in the added item. The internal counter used for the total average is
        /// incremented each time an averaged item is added. This method is thread safe.</remarks>
        /// <typeparam name="T_MeasurementItem">The type of measurement item to add. Must implement <see cref="IMeasurementItem"/>.</typeparam>
        /// <param name="sensorMeasurementItem">The measurement item to add. If null, nothing is added.</param>
        /// <param name="timeStamp">The timestamp representing when the measurement was taken.</param>
        /// <param name="enableAverage">true to include averaged values in the added item; otherwise, false to add the item without averaging.</param>
        public void AddItem<T_MeasurementItem>(T_MeasurementItem sensorMeasurementItem, DateTime timeStamp, bool enableAverage) where T_MeasurementItem : IMeasurementItem
        {
            // A null item is ignored before the lock is taken, so nothing is added and
            // ActualSensorMeasurementItem keeps its old value.
            if (sensorMeasurementItem == null)
                return;
            lock (lockObject)
            {
                TimeSpan timeStampDif = new TimeSpan();
                TimeSpan currentTS = new TimeSpan();
                int tsDiff = 0;
                var previousItem = SensorMeasurementItems.LastOrDefault();
                int count = SensorMeasurementItems.Count;
                // The first item after a clear gets a zero running time and a zero difference.
                // Each later item adds the wall-clock gap to the previous item's TS.
                if (previousItem == null)
                {
                    currentTS = new TimeSpan();
                    timeStampDif = new TimeSpan();
                    tsDiff = 0;
                }
                else
                {
                    timeStampDif = timeStamp - previousItem.TimeStamp;
                    currentTS = previousItem.TS.Add(timeStampDif);
                    // Truncated to whole milliseconds. Example: the previous item at 10:00:00.000
                    // and this one at 10:00:00.250 give tsDiff 250, and TS grows by 250 ms. It
                    // goes negative if the clock steps back.
                    tsDiff = (int)timeStampDif.TotalMilliseconds;
                }
                T data = default(T);
                // Matches the exact runtime type argument. A derived measurement type falls
                // through to "Unknown type".
                if (typeof(T_MeasurementItem) == typeof(LCPB_MeasurementItem))
                {
                    var lcpbSensorMeasurementItem = sensorMeasurementItem as LCPB_MeasurementItem;
                    if (enableAverage)
                    {
                        // itemsCount counts only items added with averaging enabled. The total
                        // average therefore covers those items since the last clear, while the
                        // list also holds any items added without averaging.
                        ++itemsCount;
                        capaTEC2Sum += lcpbSensorMeasurementItem.OutputValue.capaTEC2.Compensated;
                        capaTEC4Sum += lcpbSensorMeasurementItem.OutputValue.capaTEC4.Compensated;
                        // The sums stay unrounded and only the averages are rounded to two
                        // decimals. Example: values 1, 2 and 4 give 7 / 3 = 2.33.
                        double capaTEC2Avg = Math.Round(capaTEC2Sum / itemsCount, 2);
                        double capaTEC4Avg = Math.Round(capaTEC4Sum / itemsCount, 2);
                        // The window holds windowSize - 1 stored items plus the new one. Example:
                        // 7 stored and a window of 5 skip 3, so items 4 to 7 plus the new value
                        // are divided by 5. Until the list exceeds the window, the window average
                        // equals the total average.
                        int skip = Math.Max(0, count + 1 - windowSize);
                        double capaTEC2WinAvg = capaTEC2Avg;
                        double capaTEC4WinAvg = capaTEC4Avg;
                        if (skip > 0)
                        {
                            // The window sums are rebuilt from the stored items on every call
                            // instead of being updated incrementally. The cast only matches when T
                            // is LCPBSensorMeasurementItem.
                            var skipItems = (SensorMeasurementItems as List<LCPBSensorMeasurementItem>)?.Skip(skip);
                            capaTEC2WinSum = skipItems.Sum(i => i.capaTEC2compensated) + lcpbSensorMeasurementItem.OutputValue.capaTEC2.Compensated;
                            capaTEC4WinSum = skipItems.Sum(i => i.capaTEC4compensated) + lcpbSensorMeasurementItem.OutputValue.capaTEC4.Compensated;
                            capaTEC2WinAvg = Math.Round(capaTEC2WinSum / windowSize, 2);
                            capaTEC4WinAvg = Math.Round(capaTEC4WinSum / windowSize, 2);
                        }

                        // count + 1 is the 1-based position the item will take in the list.
                        data = (T)(object)LCPBSensorMeasurementItem.Create(count + 1, timeStamp, currentTS, lcpbSensorMeasurementItem, capaTEC2Avg, capaTEC2WinAvg, capaTEC4Avg, capaTEC4WinAvg, tsDiff);
                    }
                    else
                        data = (T)(object)LCPBSensorMeasurementItem.Create(count + 1, timeStamp, currentTS, lcpbSensorMeasurementItem, tsDiff);
                }
                else if (typeof(T_MeasurementItem) == typeof(XCRXMeasurementItem))
                {
                    var xcrxSensorMeasurementItem = sensorMeasurementItem as XCRXMeasurementItem;
                    if (enableAverage)
                    {
                        ++itemsCount;
                        capacitiveSum += xcrxSensorMeasurementItem.OutputValue.Capacitive;
                        resistiveSum += xcrxSensorMeasurementItem.OutputValue.Resistance;
                        double capacitiveAvg = Math.Round(capacitiveSum / itemsCount, 2);
                        double resistiveAvg = Math.Round(resistiveSum / itemsCount, 2);
                        int skip = Math.Max(0, count + 1 - windowSize);
                        double capacitiveWinAvg = capacitiveAvg;
                        double resistiveWinAvg = resistiveAvg;
                        if (skip > 0)
                        {
                            // The cast only matches when T is XCRXSensorMeasurementItem. The
                            // window sums read the stored Capacitive and Resistance of the newest
                            // items.
                            var skipItems = (SensorMeasurementItems as List<XCRXSensorMeasurementItem>)?.Skip(skip);
                            capacitiveWinSum = skipItems.Sum(i => i.Capacitive) + xcrxSensorMeasurementItem.OutputValue.Capacitive;
                            resistiveWinSum = skipItems.Sum(i => i.Resistance) + xcrxSensorMeasurementItem.OutputValue.Resistance;
                            capacitiveWinAvg = Math.Round(capacitiveWinSum / windowSize, 2);
                            resistiveWinAvg = Math.Round(resistiveWinSum / windowSize, 2);
                        }

                        data = (T)(object)XCRXSensorMeasurementItem.Create(count + 1, timeStamp, currentTS, xcrxSensorMeasurementItem, tsDiff, capacitiveAvg, capacitiveWinAvg, resistiveAvg, resistiveWinAvg);
                    }
                    else
                        data = (T)(object)XCRXSensorMeasurementItem.Create(count + 1, timeStamp, currentTS, xcrxSensorMeasurementItem, tsDiff);
                }
                else
                    throw new Exception("Unknown type");
                // The item is added to the list and published as the latest item inside the same
                // lock, so readers that also lock see both together.
                SensorMeasurementItems.Add(data);
                ActualSensorMeasurementItem = data;
            }
        }
    }
}
