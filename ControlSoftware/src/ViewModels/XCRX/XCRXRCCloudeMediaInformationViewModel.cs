/*
 * Backs an editable grid of media items, each holding a child list of capacitive/resistance data
 * points, and moves that grid to and from a JSON file picked through dialog services. The grid
 * raises validation and deletion commands for both row levels. Each accepted change goes through
 * OnDataUpdated, which recomputes every item, refreshes the computed enable flags and fires
 * DataUpdated. TableDataSource and the current file path are the shared state that load, save and
 * clear all rewrite. Child-row bounds come from minMaxValues, which only the SensorType
 * constructor assigns.
 */
using ControlSoftware.Models.Helper;
using ControlSoftware.Models.XCRX;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.Xpf;
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;

namespace ControlSoftware.ViewModels.XCRX;

public class XCRXRCCloudeMediaInformationViewModel : ViewModelBase
{
    /// <summary>
    /// ValidateChildRow reads its inclusive capacitive and resistance bounds from here.
    /// </summary>
    private MinMaxValues minMaxValues;//overwrite after creation with devicetype-specific values

    /// <summary>
    /// Each access resolves the service afresh through GetService, so these work only once the view
    /// has registered the matching service.
    /// </summary>
    protected ISaveFileDialogService SaveFileDialogService => GetService<ISaveFileDialogService>();
    protected IMessageBoxService MessageBoxService => GetService<IMessageBoxService>();
    private IDispatcherService DispatcherService => GetService<IDispatcherService>();
    private IDialogService DialogService => GetService<IDialogService>();
    protected IOpenFileDialogService OpenFileDialogService => GetService<IOpenFileDialogService>();

    /// <summary>
    /// Target of the next plain save: empty means SaveDataCommand must ask for a file first. Load
    /// and save set it, and ClearDataCommand empties it.
    /// </summary>
    private string path = string.Empty;

    public ObservableCollection<XCRXCloudeMediaItem> TableDataSource
    {
        get => GetValue<ObservableCollection<XCRXCloudeMediaItem>>();
        // The new collection is stored before Precalculate runs, because Precalculate iterates
        // TableDataSource and so must see the replacement list.
        set {
            SetValue(value);
            Precalculate();
        }
    }

    public bool DataLoaded
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }
    
    public string StatusText
    {
        get => GetValue<string>();
        set => SetValue(value);
    }

    /// <summary>
    /// True when at least one item has a non-null Points collection, and false for a null or empty
    /// table. Loading always gives items a non-null Points, so after a load this is true whenever
    /// any item exists.
    /// </summary>
    public bool DeleteDuplicateEntriesEnabled
    {
        get
        {
            if (TableDataSource != null)
            {
                return TableDataSource.Any(item => item.Points != null);
            }
            return false;
        }
    }

    /// <summary>
    /// This getter and SaveEnabled raise no change notification of their own, so the UI learns of
    /// new values only through OnDataUpdated.
    /// </summary>
    public bool ClearDataEnabled
    {
        get
        {
            return TableDataSource != null && TableDataSource.Any();
        }
    }

    public bool SaveEnabled
    {
        get
        {
            return TableDataSource != null && TableDataSource.Any();
        }
    }

    public event DataUpdatedDelegate DataUpdated;

    /// <summary>
    /// Order matters: items are recomputed before the notifications, so bindings and DataUpdated
    /// subscribers read fresh values.
    /// </summary>
    private void OnDataUpdated()
    {
        Precalculate();
        RaisePropertiesChanged(nameof(TableDataSource), nameof(DeleteDuplicateEntriesEnabled), nameof(ClearDataEnabled), nameof(SaveEnabled));
        DataUpdated?.Invoke();
    }

    public event DataClearedDelegate DataCleared;

    public XCRXRCCloudeMediaInformationViewModel()
    {
        // Assigning through the setter already runs Precalculate, here over an empty collection.
        TableDataSource = new ObservableCollection<XCRXCloudeMediaItem>();
        DataLoaded = false;
        StatusText = "No file loaded";
        RaisePropertiesChanged(nameof(StatusText));
    }

    public XCRXRCCloudeMediaInformationViewModel(SensorType sensorType) : this()
    {
        minMaxValues = XCRXConstants.GetMinMaxValues(sensorType);
    }

    [Command]
    public void ValidateRow(RowValidationArgs args)
    {
        var model = (XCRXCloudeMediaItem)args.Item;

        var sError = string.Empty;
        bool bValid = true;

        if (string.IsNullOrEmpty(model.Name))
        {
            bValid = false;
            sError = "Name cannot be empty";
        }

        if (!bValid)
        {
            args.Result = new ValidationErrorInfo(sError, ValidationErrorType.Critical);
            return;
        }

        //generate a new ID for new entries
        if (args.IsNewItem)
        {
            int newId = TableDataSource.Max(x => x.Id);
            model.Id = newId + 1;
        }

        OnDataUpdated();
    }

    [Command]
    public void ValidateRowDeletion(ValidateRowDeletionArgs args)
    {
        var items = args.Items;
        var item = (XCRXCloudeMediaItem)items.Single();
        OnDataUpdated();
    }

    [Command]
    public void ValidateChildRow(RowValidationArgs args)
    {
        var model = args.Item as XCRXCloudeMediaItemDataPoint;
        if (model == null)
        {
            return;
        }

        var sError = string.Empty;
        bool bValid = true;

        if (model.Capacitive < minMaxValues.RC_MediaInfoCapacitive_Min || model.Capacitive > minMaxValues.RC_MediaInfoCapacitive_Max)
        {
            bValid = false;
            sError = $"Capacitive must be between {minMaxValues.RC_MediaInfoCapacitive_Min} and {minMaxValues.RC_MediaInfoCapacitive_Max}";
        }
        else if (model.Resistance < minMaxValues.RC_MediaInfoResistance_Min || model.Resistance > minMaxValues.RC_MediaInfoResistance_Max)
        {
            bValid = false;
            sError = $"Resistance must be between {minMaxValues.RC_MediaInfoResistance_Min} and {minMaxValues.RC_MediaInfoResistance_Max}";
        }

        if (!bValid)
        {
            args.Result = new ValidationErrorInfo(sError, ValidationErrorType.Critical);
            return;
        }
        OnDataUpdated();

    }

    [Command]
    public void ValidateChildRowDeletion(ValidateRowDeletionArgs args)
    {
        var items = args.Items;
        var item = (XCRXCloudeMediaItemDataPoint)items.Single();
        OnDataUpdated();
    }

    [Command]
    public void LoadDataCommand()
    {
        try
        {
            OpenFileDialogService.Filter = ControlSoftware.Properties.I18N.OpenFileDialogServiceFilterJSON;
            OpenFileDialogService.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory ?? "";
            OpenFileDialogService.RestoreDirectory = true;
            OpenFileDialogService.FilterIndex = 1;
            bool result = OpenFileDialogService.ShowDialog();
            if (result)
            {
                var file = OpenFileDialogService.Files.First();
                XCRXCloudeMediaItemJson? jsonData = ExportImportJsonFileHelperBase<XCRXCloudeMediaItemJson>.ReadFile(file.GetFullName()) ?? throw new Exception("Error while reading calibration file");
                // Deserialize the JSON file into the ViewModel's properties
                if (jsonData != null)
                {
                    var list = new ObservableCollection<XCRXCloudeMediaItem>();

                    // Each DTO becomes a fresh item. Missing point lists become empty collections,
                    // and a default ColorCode is replaced by a fixed RGB colour.
                    foreach (var item in jsonData.CloudeMediaItems.Select(x => new XCRXCloudeMediaItem
                    {
                        Id = x.Id,
                        Name = x.Name,
                        GroessenFaktorX = x.GroessenFaktorX,
                        GroessenFaktorY = x.GroessenFaktorY,
                        Points = x.Points != null
                            ? new ObservableCollection<XCRXCloudeMediaItemDataPoint>(x.Points.Select(p => new XCRXCloudeMediaItemDataPoint
                            {
                                Capacitive = p.Capacitive,
                                Resistance = p.Resistance,
                                IsActive = p.IsActive
                            }))
                            : new ObservableCollection<XCRXCloudeMediaItemDataPoint>(),
                        IsActive = x.IsActive,
                        ColorCode = x.ColorCode == default ? Color.FromRgb(0x90, 0xEE, 0x90) : x.ColorCode
                    }))
                    {
                        list.Add(item);
                    }
                    // The path is stored only after the file has been read and mapped.
                    path = file.GetFullName();
                    StatusText = path;
                    // The setter's Precalculate runs once on the complete list. OnDataUpdated then
                    // recomputes again and raises the notifications.
                    TableDataSource = list;
                    OnDataUpdated();

                }
                DataLoaded = true;
                RaisePropertiesChanged(nameof(DataLoaded));
            }
        }
        catch (Exception ex)
        {
            MessageBoxService.ShowMessage(ex.Message ?? "", "Error", MessageButton.OK, MessageIcon.Error);
        }
    }

    [Command]
    public void SaveDataCommand(bool saveAs)
    {
        try
        {
            OnDataUpdated();
            if (string.IsNullOrEmpty(path) | saveAs)
            {
                SaveFileDialogService.Filter = ControlSoftware.Properties.I18N.SaveFileDialogServiceFilterJSON;
                SaveFileDialogService.DefaultExt = ControlSoftware.Properties.I18N.SaveFileDialogServiceDefaultExtJSON;
                SaveFileDialogService.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory ?? "";
                SaveFileDialogService.RestoreDirectory = true;
                SaveFileDialogService.DefaultFileName = "RC_CloudeMedia_Data";
                SaveFileDialogService.FilterIndex = 1;
                bool result = SaveFileDialogService.ShowDialog();
                if (result)
                {
                    path = SaveFileDialogService.GetFullFileName();
                    StatusText = path;
                }
                else
                {
                    return; //do not save file if user canceled save dialog
                }
            }

            //write data to json file
            var jsonData = new XCRXCloudeMediaItemJson
            {
                CloudeMediaItems = TableDataSource.Select(x => new XCRXCloudeMediaItemDto
                {
                    Id = x.Id,
                    Name = x.Name,
                    GroessenFaktorX = x.GroessenFaktorX,
                    GroessenFaktorY = x.GroessenFaktorY,
                    Points = x.Points != null
                            ? x.Points.Select(p => new XCRXCloudeMediaItemDataPointDto
                            {
                                Capacitive = p.Capacitive,
                                Resistance = p.Resistance,
                                IsActive = p.IsActive
                            }).ToList()
                            : new List<XCRXCloudeMediaItemDataPointDto>(),
                    ColorCode = x.ColorCode,
                    IsActive = x.IsActive
                }).ToList()
            };

            ExportImportJsonFileHelperBase<XCRXCloudeMediaItemJson>.GenerateFile(path, jsonData);

        }
        catch (Exception ex)
        {
            MessageBoxService.ShowMessage(ex.Message ?? "", "Error", MessageButton.OK, MessageIcon.Error);
        }
    }

    /// <summary>
    /// A null table is tolerated. Otherwise each item computes its own derived values.
    /// </summary>
    internal void Precalculate()
    {
        if (TableDataSource == null) return;
        foreach (var item in TableDataSource)
        {
            item.Precalculate();
        }
    }

    [Command]
    public void ClearDataCommand()
    {
        foreach (var item in TableDataSource)
        {
            item.IsActive = false;
            item.Points = new ObservableCollection<XCRXCloudeMediaItemDataPoint>();
        }
        RaisePropertiesChanged(nameof(TableDataSource));

        TableDataSource = new ObservableCollection<XCRXCloudeMediaItem>();
        RaisePropertiesChanged(nameof(TableDataSource));

        OnDataUpdated();

        path = string.Empty;
        StatusText = string.Empty;
        RaisePropertiesChanged(nameof(StatusText), nameof(TableDataSource));
        DataCleared?.Invoke();
    }

    [Command]
    public void DeleteDuplicateEntriesCommand()
    {
        foreach (var item in TableDataSource)
        {
            if (item.Points != null)
            {
                // Deduplicate by unique combination of x and y
                var uniquePoints = item.Points
                    .GroupBy(p => new { p.Capacitive, p.Resistance })
                    .Select(g => g.First())
                    .ToList();
                // Points is replaced with a new collection rather than edited in place.
                item.Points = new ObservableCollection<XCRXCloudeMediaItemDataPoint>(uniquePoints);
            }
        }
        OnDataUpdated();
    }

    /// <summary>
    /// Both events carry no arguments, so subscribers must read TableDataSource themselves.
    /// </summary>
    public delegate void DataClearedDelegate();

    public delegate void DataUpdatedDelegate();
}
