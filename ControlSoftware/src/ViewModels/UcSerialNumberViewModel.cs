/*
 * Edits an LCPB sensor's serial number as a single "serial/year/week" string. The sensor
 * constructor fills that string from sensor.SerialNoProdWeek. TextChangedCommand enables saving
 * only while the editor holds text with no validation error. Save splits the string back into its
 * three parts, hands a new model to the sensor and raises SerialNumberChanged; any exception is
 * shown in a message box instead.
 */
using ControlSoftware.Models.LCPB;
using DevExpress.Mvvm;
using DevExpress.Xpf.Editors;
using System;
using System.Windows;
using System.Windows.Input;


namespace ControlSoftware.ViewModels
	{
	public class UcSerialNumberViewModel : ViewModelBase
		{
		private readonly ILCPBBase _sensor;
		SerialNoProdWeekModel serialNoProdWeekModel = new SerialNoProdWeekModel( );

		public string SerialNumber
			{
			get => GetValue<string>();
			set => SetValue( value );
			}

		public bool SaveEnabled
			{
			get => GetValue<bool>();
			set => SetValue( value );
			}
		
		public event EventHandler SerialNumberChanged;

		private IDispatcherService DispatcherService => this.GetService<IDispatcherService>( );
		private IMessageBoxService MessageBoxService => this.GetService<IMessageBoxService>( );

		public UcSerialNumberViewModel()
			{
			SerialNumber = string.Empty;
			SaveEnabled = false;
			}

		/// <summary>
		/// The sensor must be non-null here, because SerialNoProdWeek is read without a check.
		/// </summary>
		public UcSerialNumberViewModel( ILCPBBase sensor ) : this()
			{
			_sensor = sensor;

			SerialNoProdWeekModel serialNoWeekModel = _sensor.SerialNoProdWeek;
			if( serialNoWeekModel != null )
				{
				// For example, a model with SerialNo "1234", ProdYear "24" and ProdWeek "07"
				// becomes "1234/24/07".
				SerialNumber = $"{serialNoWeekModel.SerialNo}/{serialNoWeekModel.ProdYear}/{serialNoWeekModel.ProdWeek}";
				}
			// Saving starts disabled until the user edits the text.
			SaveEnabled = false;
			RaisePropertiesChanged( nameof( SerialNumber ), nameof( SaveEnabled ) );
			}

		public ICommand TextChangedCommand
			{
			get
				{
				return new DelegateCommand<object>( ( s ) => {
					// The command parameter is expected to be the TextEdit itself; any other
					// object leaves SaveEnabled unchanged.
					if( s is TextEdit te )
						{ SaveEnabled = !te.HasValidationError && !string.IsNullOrEmpty( te.EditText ); RaisePropertiesChanged( nameof( SaveEnabled ) ); }

					} );
				}
			}

		public ICommand Save
			{
			get
				{
				return new DelegateCommand<object>( ( s ) => {
					try
						{
						// "1234/24/07" gives three parts. Fewer parts make the index reads throw,
						// which ends in the error box below. Parts beyond the third are ignored.
						string[] serialNoWeek = SerialNumber.Split( '/' );
						serialNoProdWeekModel = new SerialNoProdWeekModel( );
						serialNoProdWeekModel.SerialNo = serialNoWeek[ 0 ];
						serialNoProdWeekModel.ProdYear = serialNoWeek[ 1 ];
						serialNoProdWeekModel.ProdWeek = serialNoWeek[ 2 ];
						// With no sensor, nothing is written but SerialNumberChanged is still
						// raised.
						_sensor?.SaveSerialNumber( serialNoProdWeekModel );
						SerialNumberChanged?.Invoke( this, EventArgs.Empty );
						}
					catch( Exception ex )
						{
						// Shows the exception text in an error box using the localized caption.
						MessageBoxService.ShowMessage( $"{ex.Message}", Properties.I18N.SensorVmMbCaptionError, MessageButton.OK, MessageIcon.Error );
						}
					} );
				}
			}
		}
	}
