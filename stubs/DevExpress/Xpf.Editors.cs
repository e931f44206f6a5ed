// Stand-in for the DevExpress WPF suite (not DevExpress code): editors on plain WPF controls.
// TextEdit/SpinEdit are text boxes (SpinEdit spins with the Up/Down keys, no spin buttons).
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DevExpress.Xpf.Editors
{
    public class EditValueChangingEventArgs(object oldValue, object newValue) : EventArgs
    {
        public object OldValue { get; } = oldValue;
        public object NewValue { get; } = newValue;
    }

    public class EditValueChangedEventArgs(object oldValue, object newValue) : EventArgs
    {
        public object OldValue { get; } = oldValue;
        public object NewValue { get; } = newValue;
    }

    // A tooltip text; shows as its text.
    public class ToolTipContent(object content)
    {
        public object Content { get; } = content;

        public override string ToString() => Content?.ToString() ?? string.Empty;
    }

    // EditValue is the text; EditValueChanging and EditValueChanged come with every change of it.
    public class TextEdit : TextBox
    {
        public static readonly DependencyProperty EditValueProperty = DependencyProperty.Register(nameof(EditValue), typeof(object), typeof(TextEdit),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((TextEdit)d).OnEditValueChanged(e.OldValue, e.NewValue)));

        public event EventHandler<EditValueChangingEventArgs> EditValueChanging;
        public event EventHandler<EditValueChangedEventArgs> EditValueChanged;

        public object EditValue { get => GetValue(EditValueProperty); set => SetValue(EditValueProperty, value); }

        public string EditText => Text;

        public bool HasValidationError => Validation.GetHasError(this);

        protected virtual void OnEditValueChanged(object oldValue, object newValue)
        {
            var text = Convert.ToString(newValue, CultureInfo.CurrentCulture) ?? string.Empty;
            if (Text != text)
            {
                Text = text;
            }
            RaiseEditValueChanged(oldValue, newValue);
        }

        protected void RaiseEditValueChanged(object oldValue, object newValue)
        {
            // Raised after EditValue has already changed and with no way to cancel, unlike
            // DevExpress, where EditValueChanging comes before the change and its arguments can
            // cancel it.
            EditValueChanging?.Invoke(this, new EditValueChangingEventArgs(oldValue, newValue));
            EditValueChanged?.Invoke(this, new EditValueChangedEventArgs(oldValue, newValue));
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            OnTextEdited(Text);
        }

        protected virtual void OnTextEdited(string text)
        {
            if ((Convert.ToString(EditValue, CultureInfo.CurrentCulture) ?? string.Empty) != text)
            {
                SetCurrentValue(EditValueProperty, text);
            }
        }
    }

    public class SpinEdit : TextEdit
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(decimal), typeof(SpinEdit),
            new FrameworkPropertyMetadata(0m, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((SpinEdit)d).OnValueChanged(e.OldValue, e.NewValue), (d, v) => ((SpinEdit)d).Clamp((decimal)v)));

        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register(nameof(MinValue), typeof(decimal?), typeof(SpinEdit));
        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register(nameof(MaxValue), typeof(decimal?), typeof(SpinEdit));
        public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register(nameof(Increment), typeof(decimal), typeof(SpinEdit), new PropertyMetadata(1m));

        public SpinEdit()
        {
            Text = "0";
        }

        public decimal Value { get => (decimal)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public decimal? MinValue { get => (decimal?)GetValue(MinValueProperty); set => SetValue(MinValueProperty, value); }
        public decimal? MaxValue { get => (decimal?)GetValue(MaxValueProperty); set => SetValue(MaxValueProperty, value); }
        public decimal Increment { get => (decimal)GetValue(IncrementProperty); set => SetValue(IncrementProperty, value); }

        private decimal Clamp(decimal value) => Math.Min(MaxValue ?? decimal.MaxValue, Math.Max(MinValue ?? decimal.MinValue, value));

        private void OnValueChanged(object oldValue, object newValue)
        {
            var text = ((decimal)newValue).ToString(CultureInfo.CurrentCulture);
            if (!decimal.TryParse(Text, NumberStyles.Number, CultureInfo.CurrentCulture, out var shown) || shown != (decimal)newValue)
            {
                Text = text;
            }
            RaiseEditValueChanged(oldValue, newValue);
        }

        /// <summary>
        /// Empty here, so setting EditValue on a SpinEdit changes neither Value nor the text, and
        /// editing never updates EditValue; in DevExpress a SpinEdit's EditValue holds its numeric
        /// value.
        /// </summary>
        protected override void OnEditValueChanged(object oldValue, object newValue)
        {
        }

        protected override void OnTextEdited(string text)
        {
            if (decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out var value))
            {
                SetCurrentValue(ValueProperty, value);
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (!IsReadOnly && (e.Key == Key.Up || e.Key == Key.Down))
            {
                SetCurrentValue(ValueProperty, Value + (e.Key == Key.Up ? Increment : -Increment));
                e.Handled = true;
            }
        }

    }

    // EditValue is the SelectedValue (SelectedValuePath) or else the SelectedItem.
    public class ComboBoxEdit : ComboBox
    {
        public event EventHandler<EditValueChangingEventArgs> EditValueChanging;
        public event EventHandler<EditValueChangedEventArgs> EditValueChanged;

        /// <summary>
        /// Read-only here, so EditValue can neither select an item nor be bound, whereas in
        /// DevExpress it is a settable dependency property.
        /// </summary>
        public object EditValue => SelectedValue ?? SelectedItem;

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            var oldItem = e.RemovedItems.Count > 0 ? e.RemovedItems[0] : null;
            base.OnSelectionChanged(e);
            EditValueChanging?.Invoke(this, new EditValueChangingEventArgs(oldItem, EditValue));
            EditValueChanged?.Invoke(this, new EditValueChangedEventArgs(oldItem, EditValue));
        }
    }

    public class ToggleSwitch : CheckBox
    {
    }
}
