/*
 * Gathers a sensor's identity, version and interface details into bindable properties for a sensor
 * information view. Each shown value is paired with a Visibility, and some versions also carry an
 * IsValid flag. Values live in DevExpress ViewModelBase's property store, so every assignment
 * through SetValue raises change notification. The constructor first marks all seven Visibility
 * properties Visible. One of the two static Create factories, for an XCRX or an LCPB sensor, then
 * copies the sensor's data and collapses the fields that view should not show. The factories
 * differ only in how they handle measurement mode.
 */
using ControlSoftware.Models.Helper;
using ControlSoftware.Models.LCPB;
using ControlSoftware.Models.XCRX;
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;
using Newtonsoft.Json;
using System;
using System.Windows;


namespace ControlSoftware.ViewModels
	{
	/// <summary>
	/// Instances are meant to be built by one of the Create factories; the constructor alone leaves
	/// every text property null.
	/// </summary>
	public class UcSensorDataViewModel : DevExpress.Mvvm.ViewModelBase, IUcSensorDataViewModel
		{
		[JsonProperty]
		public string SensorName
			{
			get => GetValue<string>();
			set => SetValue( value );
			}

		[JsonProperty]
		public System.Windows.Visibility SensorNameVisibility
			{
			get => GetValue<Visibility>();
			set => SetValue( value );
			}

		[JsonProperty]
		public SensorType SensorType
			{
			get => GetValue<SensorType>();
			set => SetValue( value );
			}

		[JsonProperty]
		public string MeasurementMode
			{
			get => GetValue<string>();
			set => SetValue( value );
			}

		[JsonProperty]
		public System.Windows.Visibility MeasurementModeVisibility
			{
			get => GetValue<Visibility>();
			set => SetValue( value );
			}

		/// <summary>
		/// True for every LCPB sensor, but for an XCRX sensor only when it reports a mode and is a
		/// QCRA.
		/// </summary>
		[JsonProperty]
		public bool HasMeasurementMode
			{
			get => GetValue<bool>();
			set => SetValue( value );
			}

		[JsonProperty]
		public string ProtocolVersion
			{
			get => GetValue<string>();
			set => SetValue( value );
			}

		[JsonProperty]
		public System.Windows.Visibility ProtocolVersionVisibility
			{
			get => GetValue<Visibility>();
			set => SetValue( value );
			}

		/// <summary>
		/// Copied from the version object's IsValid, so the view can flag a bad version even though
		/// its text is still filled in.
		/// </summary>
		[JsonProperty]
		public bool ProtocolVersionIsValid
			{
			get => GetValue<bool>();
			set => SetValue( value );
			}

		[JsonProperty]
		public string FirmwareVersion
			{
			get => GetValue<string>();
			set => SetValue( value );
			}

		[JsonProperty]
		public System.Windows.Visibility FirmwareVersionVisibility
			{
			get => GetValue<Visibility>();
			set => SetValue( value );
			}

		[JsonProperty]
		public bool FirmwareVersionIsValid
			{
			get => GetValue<bool>();
			set => SetValue( value );
			}


		[JsonProperty]
		public string HardwareVersion
			{
			get => GetValue<string>();
			set => SetValue( value );
			}

		[JsonProperty]
		public System.Windows.Visibility HardwareVersionVisibility
			{
			get => GetValue<Visibility>();
			set => SetValue( value );
			}

		[JsonProperty]
		public bool HardwareVersionIsValid
			{
			get => GetValue<bool>();
			set => SetValue( value );
			}

		[JsonProperty]
		public string InterfaceVoltage
			{
			get => GetValue<string>();
			set => SetValue( value );
			}

		[JsonProperty]
		public System.Windows.Visibility InterfaceVoltageVisibility
			{
			get => GetValue<Visibility>();
			set => SetValue( value );
			}

		[JsonProperty]
		public string TransmissionType
			{
			get => GetValue<string>();
			set => SetValue( value );
			}

		[JsonProperty]
		public System.Windows.Visibility TransmissionTypeVisibility
			{
			get => GetValue<Visibility>();
			set => SetValue( value );
			}

		/// <summary>
		/// Marks every field Visible so that a factory only needs to collapse what it hides;
		/// SensorType, the IsValid flags and HasMeasurementMode keep their defaults until set.
		/// </summary>
		public UcSensorDataViewModel()
			{
			SensorNameVisibility = Visibility.Visible;
			MeasurementModeVisibility = Visibility.Visible;
			ProtocolVersionVisibility = Visibility.Visible;
			FirmwareVersionVisibility = Visibility.Visible;
			HardwareVersionVisibility = Visibility.Visible;
			InterfaceVoltageVisibility = Visibility.Visible;
			TransmissionTypeVisibility = Visibility.Visible;
			}

		/// <summary>
		/// Throws ArgumentNullException for a null sensor before touching any member.
		/// </summary>
		public static UcSensorDataViewModel Create( IXCRX_Base sensor )
			{
			ArgumentNullException.ThrowIfNull( sensor );

			UcSensorDataViewModel data = new UcSensorDataViewModel();
			data.SensorName = sensor.Name;
			data.SensorNameVisibility = Visibility.Visible;
			data.SensorType = sensor.SensorType.SensorType;
			// The mode is shown only when both tests pass; an XCRX sensor of another type, or a
			// QCRA with no mode, keeps MeasurementMode null and collapsed.
			if ( sensor.HasMeasurementMode && sensor.SensorType.SensorType == SensorType.QCRA )
				{
				data.MeasurementMode = sensor.MeasurementMode.MeasurementMode.ToString();
				data.MeasurementModeVisibility = Visibility.Visible;
				data.HasMeasurementMode = true;
				}
			else
				{
				data.MeasurementModeVisibility = Visibility.Collapsed;
				data.HasMeasurementMode = false;
				}
			FirmwareProtocolVersion versionObj = sensor.FirmwareProtocolVersion;
			// Protocol version is formatted with all four components but stays hidden; its
			// validity is still recorded.
			data.ProtocolVersion = versionObj.ProtocolVersion.GetVersion( VersionVersion.MajorMinorRevisionBuild );
			data.ProtocolVersionVisibility = Visibility.Collapsed;
			data.ProtocolVersionIsValid = versionObj.ProtocolVersion.IsValid;
			data.FirmwareVersion = versionObj.FirmwareVersion.GetVersion( VersionVersion.MajorMinorRevisionBuild );
			data.FirmwareVersionVisibility = Visibility.Visible;
			data.FirmwareVersionIsValid = versionObj.FirmwareVersion.IsValid;
			// Hardware version is reduced to its major component only and is also collapsed.
			GALLANIX.Framework.Communication20.Protocol.ES2P.Models.Version hardwareVersion = sensor.HardwareVersion;
			data.HardwareVersion = hardwareVersion.GetVersion( VersionVersion.Major );
			data.HardwareVersionVisibility = Visibility.Collapsed;
			data.HardwareVersionIsValid = hardwareVersion.IsValid;
			// Voltage text comes from InterfaceVoltageTypeModel rather than ToString, while
			// transmission type uses the enum name.
			data.InterfaceVoltage = InterfaceVoltageTypeModel.GetInterfaceVoltageString( sensor.InterfaceVoltage );
			data.InterfaceVoltageVisibility = Visibility.Visible;
			data.TransmissionType = sensor.TransmissionType.ToString();
			data.TransmissionTypeVisibility = Visibility.Visible;
			return data;
			}

		/// <summary>
		/// Unlike the XCRX factory, this always reads sensor.MeasurementMode without a check, so
		/// the sensor must expose one. HasMeasurementMode is set true while the field itself stays
		/// collapsed.
		/// </summary>
		public static UcSensorDataViewModel Create( ILCPBBase sensor )
			{
			ArgumentNullException.ThrowIfNull( sensor );

			UcSensorDataViewModel data = new UcSensorDataViewModel
				{
				SensorName = sensor.Name,
				SensorNameVisibility = Visibility.Visible,
				SensorType = sensor.SensorType.SensorType,
				MeasurementMode = sensor.MeasurementMode.MeasurementMode.ToString(),
				MeasurementModeVisibility = Visibility.Collapsed,
				HasMeasurementMode = true,
				};

			// From here on, the steps and visibilities match the XCRX factory exactly.
			FirmwareProtocolVersion versionObj = sensor.FirmwareProtocolVersion;
			data.ProtocolVersion = versionObj.ProtocolVersion.GetVersion( VersionVersion.MajorMinorRevisionBuild );
			data.ProtocolVersionVisibility = Visibility.Collapsed;
			data.ProtocolVersionIsValid = versionObj.ProtocolVersion.IsValid;
			data.FirmwareVersion = versionObj.FirmwareVersion.GetVersion( VersionVersion.MajorMinorRevisionBuild );
			data.FirmwareVersionVisibility = Visibility.Visible;
			data.FirmwareVersionIsValid = versionObj.FirmwareVersion.IsValid;
			GALLANIX.Framework.Communication20.Protocol.ES2P.Models.Version hardwareVersion = sensor.HardwareVersion;
			data.HardwareVersion = hardwareVersion.GetVersion( VersionVersion.Major );
			data.HardwareVersionVisibility = Visibility.Collapsed;
			data.HardwareVersionIsValid = hardwareVersion.IsValid;
			data.InterfaceVoltage = InterfaceVoltageTypeModel.GetInterfaceVoltageString( sensor.InterfaceVoltage );
			data.InterfaceVoltageVisibility = Visibility.Visible;
			data.TransmissionType = sensor.TransmissionType.ToString();
			data.TransmissionTypeVisibility = Visibility.Visible;
			return data;
			}
		}
	}
