/*
 * Describes one chart series: the data member it plots, its label and its pane, all fixed at
 * creation. It also has a bindable visibility flag that starts as true.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;

namespace ControlSoftware.ViewModels
{
    public class SensorDataSeriesViewModel : ViewModelBase
    {
        /// <summary>
        /// Instances come from ViewModelSource, which builds the DevExpress POCO-generated
        /// subclass; the constructor itself is protected.
        /// </summary>
        public static SensorDataSeriesViewModel Create(string valueDataMember, string labelName,MeasurableQuantityPaneViewModel pane)
        {
            return ViewModelSource.Create(()
                => new SensorDataSeriesViewModel(valueDataMember, labelName, pane));
        }

        public string ValueDataMember { get; private set; } = string.Empty;
        public string LabelName { get; private set; } = string.Empty;
        public MeasurableQuantityPaneViewModel Pane { get; private set; }

        public bool Visible
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        protected SensorDataSeriesViewModel(string valueDataMember, string labelName, MeasurableQuantityPaneViewModel pane)
        {
            this.ValueDataMember = valueDataMember;
            this.LabelName = labelName;
            this.Pane = pane;

            this.Visible = true;
        }
    }
}
