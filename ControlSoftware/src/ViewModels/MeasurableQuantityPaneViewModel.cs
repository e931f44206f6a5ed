/*
 * Holds the bindable state of one chart pane: a name and a collapsed flag that raise change
 * notifications, plus an X-axis visibility flag.
 */
namespace ControlSoftware.ViewModels
{
    public class MeasurableQuantityPaneViewModel : DevExpress.Mvvm.BindableBase
    {
        public string Name
        {
            get => GetValue<string>();
            set => SetValue(value);
        }
        /// <summary>
        /// Set only by the constructor from its scrollBarVisible argument, and it raises no change
        /// notification.
        /// </summary>
        public bool AxisXVisible { get; private set; }

        public bool Collapsed
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public MeasurableQuantityPaneViewModel(string name, bool scrollBarVisible, bool collapsed)
        {
            Name = name;
            AxisXVisible = scrollBarVisible;
            Collapsed = collapsed;
        }
    }
}
