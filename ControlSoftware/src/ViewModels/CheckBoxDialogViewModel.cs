/*
 * Holds the state of a message dialog that has a checkbox, stored through DevExpress property
 * storage. The box starts out checked.
 */
using DevExpress.Mvvm;

namespace ControlSoftware.ViewModels
{
    public class CheckBoxDialogViewModel : ViewModelBase
    {
        public bool IsChecked
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }
        public string CheckBoxText
        {
            get => GetValue<string>();
            set => SetValue(value);
        }
        public string Message
        {
            get => GetValue<string>();
            set => SetValue(value);
        }
        public CheckBoxDialogViewModel()
        {
            IsChecked = true;
        }
    }
}
