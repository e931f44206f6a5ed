/*
 * A name/value pair that notifies bindings when Value changes, used as the base for tree nodes.
 */
using System.ComponentModel;


namespace ControlSoftware.ViewModels
{
    public class BaseObject : INotifyPropertyChanged
    {
        public string Name { get; set; } = string.Empty;

        private object _value;
        public object Value
        {
            get => _value;
            set
            {
                // The != operator on object compares references, so a newly boxed number equal to
                // the old one still counts as a change and raises the event.
                if (_value != value)
                {
                    _value = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
