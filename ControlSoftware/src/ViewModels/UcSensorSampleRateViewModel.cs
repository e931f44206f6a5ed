/*
 * Exposes a sensor's polling interval for an editor, with 200 ms and 10000 ms limits that are also
 * shown in a tooltip. SensorPollingInterval has no stored value and reads and writes
 * IConnect.PollingInterval directly. Because of that, its change notification must be raised by
 * hand, which the sensor constructor and ReloadData do.
 */
using ControlSoftware.Models.Sensor;
using System.Windows;


namespace ControlSoftware.ViewModels
	{
	public class UcSensorSampleRateViewModel : DevExpress.Mvvm.ViewModelBase
		{
		private readonly IConnect _sensor;
		/// <summary>
		/// With no sensor, this reads as 0 and ignores writes.
		/// </summary>
		public int SensorPollingInterval
			{
			get
				{
				if( _sensor == null ) { return 0; }
				return _sensor.PollingInterval;
				}
			set
				{
				if( _sensor != null )
					{
					_sensor.PollingInterval = value;
					}
				}
			}

		/// <summary>
		/// Only data for the view; the setter above does not clamp to these limits.
		/// </summary>
		public decimal MinValue
			{
			get => GetValue<decimal>();
			set => SetValue( value );
			}

		public decimal MaxValue
			{
			get => GetValue<decimal>();
			set => SetValue( value );
			}

		public DevExpress.Xpf.Editors.ToolTipContent ToolTip
			{
			get => GetValue<DevExpress.Xpf.Editors.ToolTipContent>();
			set => SetValue( value );
			}

		public UcSensorSampleRateViewModel()
			{
			MinValue = 200; // ms
			MaxValue = 10000;// ms
			}

		public UcSensorSampleRateViewModel( IConnect sensor ) : this()
			{
			_sensor = sensor;

			if( sensor != null )
				{
				// Writes the sensor's own value back to it, so the sensor keeps the same interval.
				SensorPollingInterval = _sensor.PollingInterval;
				}
			ToolTip = new DevExpress.Xpf.Editors.ToolTipContent( $"Min: {MinValue}ms, Max: {MaxValue}ms" );
			RaisePropertiesChanged( nameof( MaxValue ), nameof( MinValue ), nameof( ToolTip ), nameof( SensorPollingInterval ) );
			}

		/// <summary>
		/// Call after the interval may have changed elsewhere so bound editors re-read it.
		/// </summary>
		internal void ReloadData()
			{
			if(_sensor != null)
				{
				SensorPollingInterval = _sensor.PollingInterval;
				}
			RaisePropertiesChanged( nameof( SensorPollingInterval ) );
			}
		}
	}
