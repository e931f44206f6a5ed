/*
 * Turns the given capacitive and resistance values into a named media item once a name is entered.
 * The caller reads ResultValue and HasChanges to learn whether a valid item was produced.
 */
using ControlSoftware.Models.XCRX;
using DevExpress.Mvvm;
using DevExpress.Xpf.Editors;
using GALLANIX.Framework.Communication20.Protocol.ES2P;

namespace ControlSoftware.ViewModels.XCRX
{
    public class XCRXAddRCMeasurementPointViewModel : ViewModelBase
    {
        public double Capacitive { get => GetValue<double>(); set => SetValue(value); }
        public double Resistance { get => GetValue<double>(); set => SetValue(value); }
        public string DataPointName { get => GetValue<string>(); set => SetValue(value); }
        
        public XCRXMediaItem ResultValue { get; private set; }
        public bool HasChanges { get; private set; } = false;

        public XCRXAddRCMeasurementPointViewModel()
        {
            this.Capacitive = 0;
            this.Resistance = 0;
            this.DataPointName = string.Empty;
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one does not set DataPointName.
        /// </summary>
        public XCRXAddRCMeasurementPointViewModel(double capacitive, double resistance)
        {
            this.Capacitive = capacitive;
            this.Resistance = resistance;
        }

        #region [ICommands]
        /// <summary>
        /// The name is trimmed and Tolerance is fixed at 10. A whitespace-only name such as "  "
        /// passes the emptiness check and yields an item with an empty Name.
        /// </summary>
        public ICommand<EditValueChangingEventArgs> EditValueChanging => new DelegateCommand<EditValueChangingEventArgs>((args) =>
        {
            if (args.NewValue != null &&
                !string.IsNullOrEmpty(args.NewValue.ToString()))
            {
                this.ResultValue = new XCRXMediaItem()
                {
                    Capacitive = Capacitive,
                    Resistance = Resistance,
                    Name = args.NewValue.ToString().Trim(),
                    Tolerance = 10
                };
                this.HasChanges = true;
            }
            else
            {
                this.ResultValue = null;
                this.HasChanges = false;
            }

            // Both properties are plain auto-properties, so their change is raised here.
            RaisePropertiesChanged(nameof(ResultValue), nameof(HasChanges));
        });
        #endregion [ICommands]
    }
}
