/*
 * Gives a user control one XCRX sensor view model backed by a mock QCRA sensor with a 5.0 V
 * interface and two-wire transmission. Only the settings-service constructor creates Sensor2; the
 * parameterless one leaves it null.
 */
using ControlSoftware.Helper.Settings;
using ControlSoftware.Models.XCRX;
using ControlSoftware.ViewModels.XCRX;
using DevExpress.Mvvm;
using static GALLANIX.Framework.Communication20.Protocol.ES2P.SensorType;

namespace ControlSoftware.ViewModels
	{
	public class UserControlViewModel : DevExpress.Mvvm.ViewModelBase
		{
		public XCRXSensorViewModel Sensor2 { get; set; }

		public UserControlViewModel()
			{
			}

		public UserControlViewModel( ISettingsService settingsService )
			{
			// The settings service is passed straight through to the sensor view model.
			Sensor2 = new XCRXSensorViewModel(
							XCRX_BaseMock.Create(
								Models.Helper.SensorTypeModel.FromGALLANIXSensorType( GALLANIX.Framework.Communication20.Protocol.ES2P.SensorType.QCRA ),
								GALLANIX.Framework.Communication20.Interface.InterfaceVoltage.V5_0,
								GALLANIX.Framework.Communication20.Interface.TransmissionType.TwoWire,
								1 ),
							1,
							 settingsService );
			}
		}
	}
