// Stand-in for the DevExpress WPF suite (not DevExpress code): GridControl is a plain WPF DataGrid that sends
// the row validation commands of the view models.
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Mvvm.Xpf;

namespace DevExpress.Xpf.Grid
{
    public interface IChildNodesSelector
    {
        IEnumerable SelectChildren(object item);
    }

    // ValidateRowCommand gets a RowValidationArgs when a row edit is committed (a Result keeps the row in edit and
    // shows the error); ValidateRowDeletionCommand gets a ValidateRowDeletionArgs before the Delete key removes rows.
    // A read-only grid shows a source that raises notifications through a copy of its items, renewed on each change:
    // DataGrid's view refuses a notification of several items (RealTimeDataCollection.AddRange), the DevExpress grid takes it.
    public class GridControl : DataGrid
    {
        public static readonly DependencyProperty ValidateRowCommandProperty =
            DependencyProperty.Register(nameof(ValidateRowCommand), typeof(ICommand), typeof(GridControl));

        public static readonly DependencyProperty ValidateRowDeletionCommandProperty =
            DependencyProperty.Register(nameof(ValidateRowDeletionCommand), typeof(ICommand), typeof(GridControl));

        public event EventHandler ItemsSourceChanged;

        private object source;

        static GridControl()
        {
            ItemsSourceProperty.OverrideMetadata(typeof(GridControl), new FrameworkPropertyMetadata((PropertyChangedCallback)null, (d, value) => ((GridControl)d).CoerceItemsSource(value)));
        }

        public ICommand ValidateRowCommand { get => (ICommand)GetValue(ValidateRowCommandProperty); set => SetValue(ValidateRowCommandProperty, value); }
        public ICommand ValidateRowDeletionCommand { get => (ICommand)GetValue(ValidateRowDeletionCommandProperty); set => SetValue(ValidateRowDeletionCommandProperty, value); }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            ItemsSourceChanged?.Invoke(this, EventArgs.Empty);
        }

        private object CoerceItemsSource(object value)
        {
            value = ItemsSourceProperty.GetMetadata(typeof(DataGrid)).CoerceValueCallback?.Invoke(this, value) ?? value;
            if (value != source)
            {
                if (source is INotifyCollectionChanged oldSource)
                {
                    CollectionChangedEventManager.RemoveHandler(oldSource, OnSourceCollectionChanged);
                }
                if (value is INotifyCollectionChanged newSource)
                {
                    CollectionChangedEventManager.AddHandler(newSource, OnSourceCollectionChanged);
                }
                source = value;
            }
            // ArrayList: DataGrid takes the item type from the items, as for the source
            return IsReadOnly && value is INotifyCollectionChanged ? new ArrayList(((IEnumerable)value).Cast<object>().ToList()) : value;
        }

        private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => CoerceValue(ItemsSourceProperty);

        protected override void OnRowEditEnding(DataGridRowEditEndingEventArgs e)
        {
            base.OnRowEditEnding(e);
            if (e.EditAction != DataGridEditAction.Commit || ValidateRowCommand == null)
            {
                return;
            }
            var args = new RowValidationArgs(e.Row.Item, e.Row.IsNewItem);
            ValidateRowCommand.Execute(args);
            e.Row.ToolTip = args.Result?.ErrorContent;
            e.Cancel = args.Result != null;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Delete && ValidateRowDeletionCommand != null && SelectedItems.Count > 0 && !IsEditingCell())
            {
                ValidateRowDeletionCommand.Execute(new ValidateRowDeletionArgs(SelectedItems.Cast<object>().ToArray()));
            }
            base.OnPreviewKeyDown(e);
        }

        private bool IsEditingCell() => Keyboard.FocusedElement is TextBox;
    }
}
