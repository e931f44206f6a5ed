/*
 * Holds a shared list of sensor measurement items for a logging view and writes it to a file on
 * request. Producers push single items or whole replacement lists through UpdateLoggingData, which
 * locks on sync so that ClearData and the export snapshots never see the collection half-changed.
 * ExportAsync and ExportTestSuiteAsync run on a background task. They marshal the save-file
 * dialog, and for ExportAsync an operator/description prompt, onto the UI thread through
 * DispatcherService. They then copy the items under the same lock and pass the copy to a writer
 * delegate supplied by a derived view model, while a wait indicator is shown.
 */
using ControlSoftware.Models;
using ControlSoftware.Properties;
using DevExpress.Mvvm;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ControlSoftware.ViewModels
{
    /// <summary>
    /// Each service property resolves its service through GetService on every access instead of
    /// caching it.
    /// </summary>
    public class LoggingViewModelBase<TSensorMeasurementItem> : ViewModelBase where TSensorMeasurementItem : ISensorMeasurementItem
    {
        

        public ISaveFileDialogService SaveFileDialogService 
        {
            get { return GetService<ISaveFileDialogService>(); }
        }
        public IDispatcherService DispatcherService
        {
            get { return GetService<IDispatcherService>(); }
        }
        protected internal IMessageBoxService MessageBoxService 
        {
            get { return GetService<IMessageBoxService>(); }
        }
        protected internal IDialogService DialogService 
        {
            get { return GetService<IDialogService>(); }
        }

        public delegate void ClearDataSource();
        /// <summary>
        /// Raised by ClearData after the collection is emptied, so listeners can reset their own
        /// views of the data.
        /// </summary>
        public event ClearDataSource? ClearDataSourceEvent;

        /// <summary>
        /// Format codes match the positions in the export filter string, Excel first and CSV
        /// second, and reach createFileFunc as its last argument.
        /// </summary>
        protected internal const int _xlsx = 1;
        protected internal const int _csv = 2;

        /// <summary>
        /// Guards every read and write of dataSource across the UI thread, producer threads and
        /// export tasks.
        /// </summary>
        private readonly object sync = new();
        private readonly object sync2 = new();

        private RealTimeDataCollection<TSensorMeasurementItem> dataSource = new();
        public ObservableCollection<TSensorMeasurementItem> DataSource => dataSource;

        public string? Description
        {
            get { return GetValue<string?>(nameof(Description)); }
            set { SetValue(value, nameof(Description)); }
        }
        public string? Operator
        {
            get { return GetValue<string?>(nameof(Operator)); }
            set { SetValue(value, nameof(Operator)); }
        }
        public bool Enable
        {
            get { return GetValue<bool>(nameof(Enable)); }
            set { SetValue(value, nameof(Enable)); }
        }

        public bool IsDevMode => AppMode.IsDevMode;

        /// <summary>
        /// Only ClearData touches this field, resetting it to zero under the lock.
        /// </summary>
        TimeSpan timeSpan;


        public LoggingViewModelBase() : base()
        {
            dataSource = new RealTimeDataCollection<TSensorMeasurementItem>();
        }

        /// <summary>
        /// A null item is ignored, and any exception from the add is swallowed, so a bad sample
        /// never reaches the producer.
        /// </summary>
        public void UpdateLoggingData(TSensorMeasurementItem item)
        {
            try
            {
                if (item == null)
                    return;

                lock (sync)
                {
                    dataSource.Add(item);
                    
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Replaces the whole contents under one lock; a null or empty list leaves the existing
        /// data unchanged instead of clearing it.
        /// </summary>
        public void UpdateLoggingData(List<TSensorMeasurementItem> items)
        {
            try
            {
                if (items == null || items.Count == 0)
                    return;

                lock (sync)
                {
                    dataSource.Clear();
                    dataSource.AddRange(items);

                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Each read of the property builds a new command instance.
        /// </summary>
        public ICommand ClearData
        {
            get => new DelegateCommand(() =>
            {
                try
                {
                    lock (sync)
                    {
                        timeSpan = new TimeSpan(0);
                        DataSource.Clear();
                    }
                }
                catch
                {

                }
                // Invoked outside the lock and even when clearing threw, so subscribers are always
                // notified.
                ClearDataSourceEvent?.Invoke();
            });
        }

        /// <summary>
        /// Keeps the grid's current row on the newest item, so the view follows incoming data; the
        /// parameter is cast directly to GridControl.
        /// </summary>
        public ICommand ItemsSourceChanged
        {
            get => new DelegateCommand<object>((s) =>
            {
                GridControl gridControl = (GridControl)s;
                if (gridControl is not null && DataSource is not null && DataSource.Count > 0)
                {
                    gridControl.CurrentItem = DataSource.Last();
                }
            });
        }


        /// <summary>
        /// The writer receives the file name, the timestamp, Operator, Description, a snapshot of
        /// the items and the chosen format code, and is awaited synchronously on the background
        /// task.
        /// </summary>
        protected async Task ExportAsync(Func<string, string, string?, string?, List<TSensorMeasurementItem>, int, Task> createFileFunc)
        {
            try
            {
                bool operatorEmpty = string.IsNullOrEmpty(Operator);
                bool descriptionEmpty = string.IsNullOrEmpty(Description);
                bool cancel = false;
                int filterIndex = 0;
                string filter = I18N.SaveFileDialogServiceFilterExcel + "|" + I18N.SaveFileDialogServiceFilterCsv;
                string defaultExt = I18N.SaveFileDialogServiceDefaultExtExcel;
                string defaultFileNameSuffix = String.Empty;
                bool onlyCsv = false;

                // From 100000 items on, the user is warned and only the CSV filter is offered, and
                // onlyCsv later forces the format code to _csv whatever index the dialog reports.
                if (dataSource.Count >= 100000)
                {
                    MessageBoxService.ShowMessage(I18N.LoggingViewModelBaseTooManyItems, "Warning", MessageButton.OK, MessageIcon.Warning, MessageResult.No);
                    filter = I18N.SaveFileDialogServiceFilterCsv ?? "";
                    defaultExt = I18N.SaveFileDialogServiceDefaultExtCsv;
                    onlyCsv = true;
                }

                // The warning about a missing operator or description appears only while the
                // setting has not suppressed it; if both are empty, the two messages are joined by
                // a newline.
                if (!Settings.Default.UcLogViewModelOperatorDescriptionEmptyQuery && (operatorEmpty | descriptionEmpty))
                {
                    DispatcherService.Invoke(() =>
                    {
                        string s = string.Empty;
                        if (operatorEmpty)
                        {
                            s += I18N.UcLoggingViewModelOperatorEmpty;
                            if (descriptionEmpty)
                            {
                                s += Environment.NewLine;
                            }
                        }
                        if (descriptionEmpty)
                        {
                            s += I18N.UcLoggingViewModelDescriptionEmpty;
                        }

                        // No is both the default and the cancel command, so only an explicit Yes
                        // lets the export continue.
                        UICommand UICommandNo = new() { Id = "no", Caption = "No", IsDefault = true, IsCancel = true };
                        UICommand UICommandYes = new() { Id = "yes", Caption = "Yes" };
                        CheckBoxDialogViewModel dvm = new()
                        {
                            Message = s,
                            CheckBoxText = "Don’t show again.",
                            IsChecked = false
                        };

                        var command = DialogService.ShowDialog(new[] { UICommandYes, UICommandNo }, "Warning", nameof(Views.CheckBoxDialogView), dvm);

                        // The checkbox state is written straight into the setting, so ticking it
                        // suppresses this prompt on later exports.
                        Settings.Default.UcLogViewModelOperatorDescriptionEmptyQuery = dvm.IsChecked;
                        cancel = command == UICommandNo;

                    });
                }
                
                if (cancel)
                    return;

                // The rest runs off the UI thread, so every dialog access inside has to go back
                // through DispatcherService.
                await Task.Run(() =>
                {
                    bool result = false;
                    string dateTime = DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
                    DispatcherService.Invoke(() =>
                    {
                        // FilterIndex is reset to the first entry before showing and read back
                        // afterwards. For example, choosing the CSV entry in the two-entry filter
                        // yields 2, which equals _csv.
                        SaveFileDialogService.FilterIndex = 1;
                        SaveFileDialogService.Filter = filter;
                        SaveFileDialogService.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory + "Logging";
                        SaveFileDialogService.RestoreDirectory = true;
                        SaveFileDialogService.DefaultExt = defaultExt;
                        // The suggested name is an underscore followed by the export time in
                        // yyyy-MM-dd-HH-mm-ss form, with an empty suffix.
                        SaveFileDialogService.DefaultFileName = "_" + dateTime + defaultFileNameSuffix;
                        result = SaveFileDialogService.ShowDialog();
                        filterIndex = SaveFileDialogService.FilterIndex;

                        if (onlyCsv)
                            filterIndex = _csv;
                    });

                    // Returning here ends only the background lambda; the awaiting method then
                    // completes normally.
                    if (!result)
                        return;

                    // The full name is read after the dispatcher call has returned, so the dialog
                    // has already closed.
                    string filename = SaveFileDialogService.GetFullFileName();

                    SplashScreenManager.CreateWaitIndicator().Show();

                    List<TSensorMeasurementItem> items;
                    // Copying under the lock lets producers keep adding while the file is written
                    // from a stable list.
                    lock (sync)
                    {
                        items = DataSource.ToList();
                    }
                    // Wait blocks the background thread until the writer finishes, so the wait
                    // indicator stays up for the whole write.
                    createFileFunc(filename, dateTime, Operator, Description, items, filterIndex).Wait();

                    SplashScreenManager.CloseAll();
                });
                
            }
            catch (Exception e)
            {
                // Exceptions from the background task surface here through await; the indicator is
                // closed before the error text is shown.
                SplashScreenManager.CloseAll();
                MessageBoxService.ShowMessage(e.Message, "Error", MessageButton.OK);
                return;
            }
        }


        /// <summary>
        /// Same flow as ExportAsync but with a text-file filter, no size limit, no operator prompt,
        /// and a writer that takes only the file name and the item snapshot.
        /// </summary>
        protected async Task ExportTestSuiteAsync(Func<string, List<TSensorMeasurementItem>, Task> createTestSuiteFunc)
        {
            try
            {
                await Task.Run(() =>
                {
                    bool result = false;
                    int filterIndex = 0;
                    string dateTime = DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
                    DispatcherService.Invoke(() =>
                    {
                        SaveFileDialogService.FilterIndex = 1;
                        SaveFileDialogService.Filter = I18N.SaveFileDialogServiceFilterTxt;
                        SaveFileDialogService.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory + "Logging";
                        SaveFileDialogService.RestoreDirectory = true;
                        SaveFileDialogService.DefaultExt = I18N.SaveFileDialogServiceDefaultExtTxt;
                        SaveFileDialogService.DefaultFileName = "_" + dateTime;
                        result = SaveFileDialogService.ShowDialog();
                        filterIndex = SaveFileDialogService.FilterIndex;

                    });

                    if (!result)
                        return;

                    string filename = SaveFileDialogService.GetFullFileName();

                    SplashScreenManager.CreateWaitIndicator().Show();

                    List<TSensorMeasurementItem> items;
                    // The snapshot is taken under the shared lock, as in ExportAsync.
                    lock (sync)
                    {
                        items = DataSource.ToList();
                    }
                    createTestSuiteFunc(filename, items).Wait();

                    SplashScreenManager.CloseAll();
                });

            }
            catch (Exception e)
            {
                // Closes any wait indicator left open by a failure before reporting the message.
                SplashScreenManager.CloseAll();
                MessageBoxService.ShowMessage(e.Message, "Error", MessageButton.OK);
                return;
            }
        }




    }
}
