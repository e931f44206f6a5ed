/*
 * Generic container for a sensor operation's outcome: the value, a success flag, and an optional
 * error message and exception.
 */
using System;

namespace ControlSoftware.Models.Sensor
{
    // helps with handling sensor system results
    public class SensorResult<T>
    {
        public T? Result { get; set; }
        public bool IsSuccess { get; set; }
        public string? ErrorMessage { get; set; }
        public Exception? Exception { get; set; }

        public SensorResult() { }
    }
}
