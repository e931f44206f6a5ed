/*
 * Collects sensor readings in a list and reports either the mean of all readings or the mean of
 * the most recent ones. Adding, clearing and both averages take the same lock, so writers and
 * readers may run on different threads.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ControlSoftware.Models;

public class SensorAveraging
{
    private readonly List<double> _values = new List<double>();
    private readonly object _lock = new object();

	private double _sum = 0.0;
	public int WindowSize { get; private set; }
    public int ValuesCount => _values.Count;
	public double ArithmeticMean
	{
		get
		{ 
			lock (_lock)
			{
				if (!_values.Any())
					return 0.0;
				return _values.Average();
			}
		}
	}
	/// <summary>
	/// Sizes of zero or less are rejected so that any non-empty list always leaves at least one
	/// value in the window.
	/// </summary>
	public SensorAveraging(int windowSize)
	{
		if (windowSize <= 0)
			throw new ArgumentException("Window size must be greater than zero.", nameof(windowSize));
		WindowSize = windowSize;
        _sum = 0.0;
	}

    /// <summary>
    /// A size passed in is checked against the stored count and then kept as the new WindowSize for
    /// later calls. Example: values 1, 2, 3, 4 with size 2 skip two values and return 3.5. Without
    /// an argument, a list shorter than WindowSize is averaged whole, and an empty list returns 0.
    /// </summary>
    public double CalculateWindowAverage(int? windowSize = null)
    {
        lock (_lock)
        {
            if (windowSize != null)
            {
                if (windowSize <= 0)
                    throw new ArgumentException("Window size must be greater than zero.", nameof(windowSize));
                if (_values.Count < windowSize)
                    throw new InvalidOperationException("Not enough values to calculate the window average.");
            }

            WindowSize = windowSize ?? WindowSize;
            var windowValues = _values.Skip(Math.Max(0, _values.Count - WindowSize));
            return windowValues.Any() ? windowValues.Average() : 0.0;
        }
    }

    public void AddValue(double newValue)
    {
        lock (_lock)
        {
            _values.Add(newValue);
        }
    }

    public void AddValues(IEnumerable<double> newValues)
    {
        lock (_lock)
        {
            _values.AddRange(newValues);
        }
    }

    public void ClearValues()
    {
        lock (_lock)
        {
            _values.Clear();
            _sum = 0.0;
        }
    }
}
