// Stand-in for the DevExpress WPF suite (not DevExpress code): service interfaces, their extension methods,
// UICommand and the message enums, and the grid command arguments (Mvvm.Xpf). Uses no WPF type.
using System.Windows.Input;

namespace DevExpress.Mvvm
{
    // Values as System.Windows.MessageBoxButton / MessageBoxImage / MessageBoxResult, so the WPF service casts them.
    public enum MessageButton
    {
        /// <summary>
        /// Only OK and YesNo exist here. DevExpress's MessageButton also has OKCancel and
        /// YesNoCancel, with the same values as their WPF MessageBoxButton counterparts.
        /// </summary>
        OK = 0,
        YesNo = 4
    }

    public enum MessageIcon
    {
        None = 0,
        Error = 16,
        Question = 32,
        Warning = 48,
        Information = 64
    }

    public enum MessageResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Yes = 6,
        No = 7
    }

    public enum AsyncDisplayMode
    {
        None,
        Wait
    }

    // A dialog button. A Command gets a System.ComponentModel.CancelEventArgs; Cancel = true keeps the dialog open.
    public class UICommand
    {
        public object Id { get; set; }
        public object Caption { get; set; }
        public bool IsDefault { get; set; }
        public bool IsCancel { get; set; }
        public ICommand Command { get; set; }
        public object Glyph { get; set; }
        public AsyncDisplayMode AsyncDisplayMode { get; set; }
    }

    public interface IMessageBoxService
    {
        MessageResult Show(string messageBoxText, string caption, MessageButton button, MessageIcon icon, MessageResult defaultResult);
    }

    public interface IDialogService
    {
        UICommand ShowDialog(IEnumerable<UICommand> dialogCommands, string title, string documentType, object viewModel, object parameter, object parentViewModel);
    }

    public interface IDispatcherService
    {
        void Invoke(Action action);
        Task BeginInvoke(Action action);
    }

    public interface INavigationService
    {
        object Current { get; }
        void Navigate(string viewType, object viewModel, object param, object parentViewModel, bool saveToJournal);
    }

    public interface ICurrentDialogService
    {
        void Close(UICommand dialogResult);
    }

    public interface IFileInfo
    {
        string DirectoryName { get; }
        string Name { get; }
    }

    public interface ISaveFileDialogService
    {
        string Filter { get; set; }
        int FilterIndex { get; set; }
        string DefaultExt { get; set; }
        string DefaultFileName { get; set; }
        string InitialDirectory { get; set; }
        bool RestoreDirectory { get; set; }
        IFileInfo File { get; }
        bool ShowDialog();
    }

    public interface IOpenFileDialogService
    {
        string Filter { get; set; }
        int FilterIndex { get; set; }
        string InitialDirectory { get; set; }
        bool RestoreDirectory { get; set; }
        IEnumerable<IFileInfo> Files { get; }
        bool ShowDialog();
    }

    public interface IFolderBrowserDialogService
    {
        string ResultPath { get; }
        bool ShowDialog();
    }

    public static class MessageBoxServiceExtensions
    {
        public static MessageResult ShowMessage(this IMessageBoxService service, string messageBoxText, string caption, MessageButton button,
            MessageIcon icon = MessageIcon.None, MessageResult defaultResult = MessageResult.None)
        {
            return service.Show(messageBoxText, caption, button, icon, defaultResult);
        }
    }

    public static class DialogServiceExtensions
    {
        public static UICommand ShowDialog(this IDialogService service, IEnumerable<UICommand> dialogCommands, string title, string documentType, object viewModel)
        {
            return service.ShowDialog(dialogCommands, title, documentType, viewModel, null, null);
        }
    }

    public static class NavigationServiceExtensions
    {
        public static void Navigate(this INavigationService service, string viewType)
        {
            service.Navigate(viewType, null, null, null, true);
        }
    }

    public static class FileDialogServiceExtensions
    {
        public static string GetFullName(this IFileInfo fileInfo)
        {
            return fileInfo == null ? string.Empty : System.IO.Path.Combine(fileInfo.DirectoryName ?? string.Empty, fileInfo.Name ?? string.Empty);
        }

        public static string GetFullFileName(this ISaveFileDialogService service)
        {
            return service.File.GetFullName();
        }
    }
}

namespace DevExpress.Mvvm.Xpf
{
    public enum ValidationErrorType
    {
        Critical
    }

    public class ValidationErrorInfo(object errorContent, ValidationErrorType errorType)
    {
        public object ErrorContent { get; } = errorContent;
        public ValidationErrorType ErrorType { get; } = errorType;
    }

    // Sent by GridControl.ValidateRowCommand when a row edit is committed; a Result keeps the row in edit.
    public class RowValidationArgs(object item, bool isNewItem)
    {
        public object Item { get; } = item;
        public bool IsNewItem { get; } = isNewItem;
        public ValidationErrorInfo Result { get; set; }
    }

    // Sent by GridControl.ValidateRowDeletionCommand before rows are deleted.
    public class ValidateRowDeletionArgs(object[] items)
    {
        public object[] Items { get; } = items;
    }

    // Named by the callers' (empty) handlers; the stand-in grid does not send these.
    public class DataSourceRefreshArgs
    {
    }

    /// <summary>
    /// This class and the two beside it have no members here. DevExpress's cell argument classes
    /// carry the row item, the field name and the cell values.
    /// </summary>
    public class CellValueChangedArgs
    {
    }

    public class RowCellValidationArgs
    {
    }
}
