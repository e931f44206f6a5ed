/*
 * Keeps an editable table of media items for a grid, checks each edited row against per-sensor
 * capacitive and resistance limits, and loads or saves the table as a JSON file. The sensor-type
 * constructor fetches the limits that ValidateRow uses. The grid commands raise DataUpdated after
 * a row passes validation or is deleted. LoadDataCommand replaces TableDataSource and remembers
 * the file path. SaveDataCommand writes back to that path, or asks for a new one when there is
 * none or when saveAs is set.
 */
using ControlSoftware.Models.Helper;
using ControlSoftware.Models.XCRX;
using ControlSoftware.Properties;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.Xpf;
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.Json;
using System.Windows.Media;

namespace ControlSoftware.ViewModels.XCRX
{
    public class XCRXRCMediaInformationViewModel : ViewModelBase
    {
        /// <summary>
        /// Capacitive and resistance limits, assigned only by the sensor-type constructor and read
        /// by ValidateRow.
        /// </summary>
        private MinMaxValues minMaxValues;
        protected ISaveFileDialogService SaveFileDialogService => GetService<ISaveFileDialogService>();
        protected IMessageBoxService MessageBoxService => GetService<IMessageBoxService>();
        private IDispatcherService DispatcherService => GetService<IDispatcherService>();
        private IDialogService DialogService => GetService<IDialogService>();
        protected IOpenFileDialogService OpenFileDialogService => GetService<IOpenFileDialogService>();
        public ObservableCollection<XCRXMediaItem> TableDataSource { get => GetValue<ObservableCollection<XCRXMediaItem>>(); set => SetValue(value); }
        public bool DataLoaded { get => GetValue<bool>(); set => SetValue(value); }
        public string StatusText { get => GetValue<string>(); set => SetValue(value); }
        public delegate void DataUpdatedDelegate();
        /// <summary>
        /// Raised after a row passes validation, after a row deletion, after a successful load and
        /// at the start of every save, so listeners can re-read TableDataSource.
        /// </summary>
        public event DataUpdatedDelegate DataUpdated;
        private void OnDataUpdated()
        {
            DataUpdated?.Invoke();
        }
        /// <summary>
        /// Full path of the last loaded or saved file; while it is empty, SaveDataCommand asks the
        /// user for a target.
        /// </summary>
        private string path = string.Empty;
        public XCRXRCMediaInformationViewModel()
        {
            TableDataSource = new ObservableCollection<XCRXMediaItem>();
            DataLoaded = true;
            StatusText = "No file loaded";
            RaisePropertiesChanged(nameof(StatusText));
        }
        /// <summary>
        ///  init minmax values
        /// </summary>
        /// <param name="sensorType"></param>
        public XCRXRCMediaInformationViewModel(SensorType sensorType) : this()
        {
            // Looks up the limits for the given sensor type once; they stay fixed for the life of
            // this instance.
            minMaxValues = XCRXConstants.GetMinMaxValues(sensorType);
        }

        [Command]
        public void ValidateRow(RowValidationArgs args)
        {
            // The checks run in order and stop at the first failure, so only one message is shown:
            // an empty name with an out-of-range capacitive value reports only the name.
            var item = (XCRXMediaItem)args.Item;
            string errorText = string.Empty;
            bool isValid = true;

            // Name darf nicht leer sein
            if (string.IsNullOrEmpty(item.Name))
            {
                isValid = false;
                errorText = "Name cannot be empty";
            }
            else if (item.Capacitive < minMaxValues.RC_MediaInfoCapacitive_Min || item.Capacitive > minMaxValues.RC_MediaInfoCapacitive_Max)
            {
                isValid = false;
                errorText = $"{nameof(XCRXMediaItem.Capacitive)} must be between {minMaxValues.RC_MediaInfoCapacitive_Min} and {minMaxValues.RC_MediaInfoCapacitive_Max}";
            }
            else if (item.Resistance < minMaxValues.RC_MediaInfoResistance_Min || item.Resistance > minMaxValues.RC_MediaInfoResistance_Max)
            {
                isValid = false;
                errorText = $"{nameof(XCRXMediaItem.Resistance)} must be between {minMaxValues.RC_MediaInfoResistance_Min} and {minMaxValues.RC_MediaInfoResistance_Max}";
            }

            if (!isValid)
            {
                // Validierung fehlgeschlagen
                args.Result = new ValidationErrorInfo(errorText, ValidationErrorType.Critical);
                // Returning here skips the Id assignment and DataUpdated, so a rejected row never
                // notifies listeners.
                return;
            }
            // Neue Zeile: neue ID vergeben (1 + Maximale ID)
            if (args.IsNewItem)
            {
                // The new Id is one above the largest in the table and gaps are not reused:
                // existing Ids 1, 3 and 4 give the new row Id 5.
                int maxId = TableDataSource.Max(x => x.Id);
                item.Id = maxId + 1;
            }
            OnDataUpdated();
            // Validierung erfolgreich
        }
        [Command]
        public void ValidateRowDeletion(ValidateRowDeletionArgs args)
        {
            // Single requires exactly one item in the deletion. No result is set here; the handler
            // only notifies listeners.
            var item = (XCRXMediaItem)args.Items.Single();
            this.OnDataUpdated();
        }
        [Command]
        public void DataSourceRefresh(DataSourceRefreshArgs args)
        {
        }
        [Command]
        public void CellValueChanged(CellValueChangedArgs args)
        {
        }
        [Command]
        public void ValidateCellCommand(RowCellValidationArgs args)
        {
        }

        [Command]
        public void LoadDataCommand()
        {
            try
            {
                
                OpenFileDialogService.Filter = I18N.OpenFileDialogServiceFilterJSON;
                OpenFileDialogService.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory ?? "";
                OpenFileDialogService.RestoreDirectory = true;
                OpenFileDialogService.FilterIndex = 1;

                if (OpenFileDialogService.ShowDialog())
                {
                    // Only the first selected file is read.
                    var selectedFile = OpenFileDialogService.Files.First();

                    // A null read result is turned into an exception, which the catch below shows
                    // as an error box.
                    var fileData = ExportImportJsonFileHelperBase<XCRXMediaItemJson>.ReadFile(selectedFile.GetFullName()) ?? throw new Exception("Error while reading calibration file");
                    if (fileData != null)
                    {
                        ObservableCollection<XCRXMediaItem> tableList = new ObservableCollection<XCRXMediaItem>();
                        // Each JSON entry is copied field by field. A ColorCode left at its
                        // default (all channels zero) is replaced with a fixed opaque color, so
                        // the item still shows a visible color.
                        foreach (var item in fileData.MediaItems.Select(x => new XCRXMediaItem()
                        {
                            Id = x.Id,
                            Name = x.Name,
                            Capacitive = x.Capacitive,
                            Resistance = x.Resistance,
                            Tolerance = x.Tolerance,
                            IsActive = x.IsActive,
                            ColorCode = x.ColorCode == default ? Color.FromRgb(0x90, 0xEE, 0x90) : x.ColorCode,
                        }))
                        {
                            tableList.Add(item);
                        }

                        // Dateipfad extrahieren
                        path = selectedFile.GetFullName();
                        StatusText = path;
                        // The whole collection is replaced rather than refilled, and SetValue
                        // notifies the view of the new instance. The path and table change only
                        // after the read and mapping have succeeded.
                        TableDataSource = tableList;
                        // State Update
                        OnDataUpdated();
                    }
                }
            }
            catch (Exception ex)
            {
                // On any failure in the dialog, the read or the mapping, the message is shown and
                // the previous table and path stay as they were.
                MessageBoxService.ShowMessage(ex.Message ?? "", "Error", MessageButton.OK, MessageIcon.Error);
            }
        }
        [Command]
        public void SaveDataCommand(bool saveAs)
        {
            try
            {
                // Listeners are notified before the dialog and the write, so this happens even if
                // the user later cancels.
                OnDataUpdated();

                // The dialog is needed when no file is remembered yet or when the caller asks for
                // save-as.
                if (string.IsNullOrEmpty(path) | saveAs)
                {
                    SaveFileDialogService.Filter = I18N.SaveFileDialogServiceFilterJSON;
                    SaveFileDialogService.DefaultExt = I18N.SaveFileDialogServiceDefaultExtJSON;
                    SaveFileDialogService.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory ?? "";
                    SaveFileDialogService.RestoreDirectory = true;
                    SaveFileDialogService.DefaultFileName = "RC_LiveChart_Data";
                    SaveFileDialogService.FilterIndex = 1;
                    if (SaveFileDialogService.ShowDialog())
                    {
                        path = SaveFileDialogService.GetFullFileName();
                        StatusText = path;
                    }
                    else
                    {
                        // Cancelling leaves the path unchanged and writes nothing.
                        return;
                    }
                }

                // The table is copied into transfer objects with the same fields, including
                // ColorCode as stored, so a later load reproduces it.
                var fileData = new XCRXMediaItemJson()
                {
                    MediaItems = TableDataSource.Select(x => new XCRXMediaItemDto()
                    {
                        Id = x.Id,
                        Name = x.Name,
                        Capacitive = x.Capacitive,
                        Resistance = x.Resistance,
                        Tolerance = x.Tolerance,
                        ColorCode = x.ColorCode,
                        IsActive = x.IsActive,
                    }).ToList()
                };

                // The path kept above is reused, so later saves without saveAs go to the same file
                // without a dialog.
                ExportImportJsonFileHelperBase<XCRXMediaItemJson>.GenerateFile(path, fileData);
            }
            catch (Exception ex)
            {
                // Errors from the dialog or the write end up here, and the stored path keeps any
                // value chosen in the dialog.
                MessageBoxService.ShowMessage(
                    ex.Message ?? "",
                    "Error",
                    MessageButton.OK,
                    MessageIcon.Error
                );
            }
        }
    }

}
