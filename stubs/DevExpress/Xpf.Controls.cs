// Stand-in for the DevExpress WPF suite (not DevExpress code): a wizard on a plain WPF Selector
// (template in Themes/Generic.xaml). Its items (or the view models in ItemsSource) are shown one at a time in
// WizardPage containers; ItemTemplate/ItemTemplateSelector and ItemContainerStyle apply as in any ItemsControl.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DevExpress.Xpf.Controls
{
    public class WizardPage : ContentControl
    {
        public static readonly DependencyProperty AllowNextProperty = Register(nameof(AllowNext), true);
        public static readonly DependencyProperty AllowBackProperty = Register(nameof(AllowBack), true);
        public static readonly DependencyProperty AllowFinishProperty = Register(nameof(AllowFinish), false);

        public bool AllowNext { get => (bool)GetValue(AllowNextProperty); set => SetValue(AllowNextProperty, value); }
        public bool AllowBack { get => (bool)GetValue(AllowBackProperty); set => SetValue(AllowBackProperty, value); }
        public bool AllowFinish { get => (bool)GetValue(AllowFinishProperty); set => SetValue(AllowFinishProperty, value); }

        private static DependencyProperty Register(string name, bool defaultValue)
        {
            return DependencyProperty.Register(name, typeof(bool), typeof(WizardPage), new PropertyMetadata(defaultValue,
                (d, e) => (ItemsControl.ItemsControlFromItemContainer(d) as Wizard)?.UpdateButtons()));
        }
    }

    // Next and Back are raised before the page changes (SelectedIndex is still the current page).
    // Cancel and Finish close the dialog window that holds the wizard (not the main window).
    public class Wizard : Selector
    {
        private ButtonBase backButton, nextButton, finishButton, cancelButton;

        static Wizard()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Wizard), new FrameworkPropertyMetadata(typeof(Wizard)));
        }

        public event EventHandler Next;
        public event EventHandler Back;
        public event EventHandler Cancel;
        public event EventHandler Finish;

        private WizardPage CurrentPage => SelectedIndex < 0 ? null : ItemContainerGenerator.ContainerFromIndex(SelectedIndex) as WizardPage;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            backButton = Part("PART_Back", () => Move(Back, -1));
            nextButton = Part("PART_Next", () => Move(Next, 1));
            finishButton = Part("PART_Finish", () => Close(Finish));
            cancelButton = Part("PART_Cancel", () => Close(Cancel));
            UpdateButtons();
        }

        protected override bool IsItemItsOwnContainerOverride(object item) => item is WizardPage;

        protected override DependencyObject GetContainerForItemOverride() => new WizardPage();

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            ((UIElement)element).Visibility = ItemContainerGenerator.IndexFromContainer(element) == SelectedIndex ? Visibility.Visible : Visibility.Collapsed;
            Dispatcher.BeginInvoke(UpdateButtons);
        }

        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            if (SelectedIndex < 0 && Items.Count > 0)
            {
                SelectedIndex = 0;
            }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            for (int i = 0; i < Items.Count; i++)
            {
                if (ItemContainerGenerator.ContainerFromIndex(i) is UIElement page)
                {
                    page.Visibility = i == SelectedIndex ? Visibility.Visible : Visibility.Collapsed;
                }
            }
            UpdateButtons();
        }

        internal void UpdateButtons()
        {
            var page = CurrentPage;
            SetEnabled(backButton, page != null && page.AllowBack && SelectedIndex > 0);
            SetEnabled(nextButton, page != null && page.AllowNext && SelectedIndex < Items.Count - 1);
            SetEnabled(finishButton, page != null && page.AllowFinish);
        }

        private static void SetEnabled(UIElement button, bool enabled)
        {
            if (button != null)
            {
                button.IsEnabled = enabled;
            }
        }

        private ButtonBase Part(string name, Action click)
        {
            var button = GetTemplateChild(name) as ButtonBase;
            if (button != null)
            {
                button.Click += (s, e) => click();
            }
            return button;
        }

        private void Move(EventHandler handler, int step)
        {
            handler?.Invoke(this, EventArgs.Empty);
            SelectedIndex = Math.Max(0, Math.Min(Items.Count - 1, SelectedIndex + step));
        }

        private void Close(EventHandler handler)
        {
            handler?.Invoke(this, EventArgs.Empty);
            var window = Window.GetWindow(this);
            if (window != null && window != Application.Current?.MainWindow)
            {
                window.Close();
            }
        }
    }
}
