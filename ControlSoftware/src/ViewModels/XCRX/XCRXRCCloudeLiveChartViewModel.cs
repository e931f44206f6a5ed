/*
 * Feeds live sensor measurements into one chart point and passes them to settings and chart child
 * view models. When matches are visible, it also tracks over time which table item the live point
 * falls inside. The sensorType constructor builds the three child view models and wires their
 * update and clear events to UpdateFields and DataCleared. UpdateChartData is the per-measurement
 * entry point: it picks raw or averaged values by AverageMode, moves the live point, raises
 * DataPointAdded, forwards the values and, after its second call, fits the chart to all values
 * once. The commands open modal dialogs through DialogService to add measured points to a table
 * item, to edit the table and to change chart settings.
 */
using ControlSoftware.Models.XCRX;
using DevExpress.Xpf.Grid;
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ControlSoftware.Properties;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Charts;
using IDialogService = DevExpress.Mvvm.IDialogService;

namespace ControlSoftware.ViewModels.XCRX
{
    public class XCRXRCCloudeLiveChartViewModel : ViewModelBase
    {
        /// <summary>
        /// Services are resolved through GetService on every access instead of being cached in
        /// fields.
        /// </summary>
        protected ISaveFileDialogService SaveFileDialogService => GetService<ISaveFileDialogService>();

        protected IMessageBoxService MessageBoxService => GetService<IMessageBoxService>();

        private IDispatcherService DispatcherService => GetService<IDispatcherService>();

        private IDialogService DialogService => GetService<IDialogService>();

        protected IOpenFileDialogService OpenFileDialogService => GetService<IOpenFileDialogService>();

        /// <summary>
        /// Bound dialog style; it holds DevExpressDialogStyle except while EditBtnCommand shows the
        /// table dialog with DevExpressDialogStyle1.
        /// </summary>
        public Style DialogStyle { get => GetValue<Style>(); set => SetValue(value); }

        /// <summary>
        /// Counts UpdateChartData calls, including those made by UpdateFields, until the second one
        /// triggers FitToAllValues; isInit then stays false, so the fit happens once per instance.
        /// </summary>
        private int initCounter = 0;

        private bool isInit = true;

        /// <summary>
        /// Holds a single point that starts inactive at zero; UpdateChartData rewrites index 0 in
        /// place, so the chart keeps binding to the same object.
        /// </summary>
        public ObservableCollection<XCRXCloudeMediaItemDataPoint> LivePointSource { get; set; } = new ObservableCollection<XCRXCloudeMediaItemDataPoint>()
        {
            new XCRXCloudeMediaItemDataPoint
            {
                Capacitive = 0,
                Resistance = 0,
                IsActive = false
            }
        };
        /// <summary>
        /// Mirrors IsActive of the first point and is false when the collection is empty; the
        /// setter raises a change only when the value actually differs.
        /// </summary>
        public bool IsLivePointActive
        {
            get { return LivePointSource.Count > 0 && LivePointSource[0].IsActive; }
            set
            {
                if (LivePointSource.Count > 0 && LivePointSource[0].IsActive != value)
                {
                    LivePointSource[0].IsActive = value;
                    RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// These child view models are created only by the sensorType constructor and stay null
        /// after the parameterless one alone.
        /// </summary>
        public XCRXRCCloudeMediaInformationViewModel XCRXRCCloudeMediaInformationViewModel { get => GetValue<XCRXRCCloudeMediaInformationViewModel>(); set => SetValue(value); }
        public XCRXRCLiveChartSettingsViewModel XCRXRCLiveChartSettingsViewModel { get => GetValue<XCRXRCLiveChartSettingsViewModel>(); set => SetValue(value); }
        public XCRXLiveChartViewModel XCRXLiveChartViewModel { get => GetValue<XCRXLiveChartViewModel>(); set => SetValue(value); }
        public bool DataLoaded { get => GetValue<bool>(); set => SetValue(value); }
        public string StatusText { get => GetValue<string>(); set => SetValue(value); }
        public bool AddActualValuesEnabled { get => GetValue<bool>(); set => SetValue(value); }

        private object sync;
        /// <summary>
        /// Last raw sensorValue given to UpdateChartData, kept even in averaging modes;
        /// UpdateFields replays it and AddActualValuesCommand does nothing while it is null.
        /// </summary>
        private XCRXSensorMeasurementItem currentMeasurementValue = null;
        private Style DevExpressDialogStyle;
        private Style DevExpressDialogStyle1;

        /// <summary>
        /// Always raised with the shared LivePointSource[0] instance, so a handler that keeps the
        /// reference sees later measurements overwrite it.
        /// </summary>
        public event Action<XCRXCloudeMediaItemDataPoint> DataPointAdded;

        /// <summary>
        /// Loads both dialog styles from CommonStyles.xaml and starts with the default one.
        /// </summary>
        public XCRXRCCloudeLiveChartViewModel()
        {
            sync = new object();
            DataLoaded = true;
            var resourceDictionary = new ResourceDictionary { Source = new Uri("pack://application:,,,/Control%20Software;component/Styles/CommonStyles.xaml", UriKind.Absolute) };

            DevExpressDialogStyle = (Style)resourceDictionary["DevExpressDialogStyle"];
            DevExpressDialogStyle1 = (Style)resourceDictionary["DevExpressDialogStyle1"];
            DialogStyle = DevExpressDialogStyle;
        }

        public XCRXRCCloudeLiveChartViewModel(SensorType sensorType) : this()
        {
            XCRXRCCloudeMediaInformationViewModel = new XCRXRCCloudeMediaInformationViewModel(sensorType);
            // Table updates redraw the chart, and clears from either the table or the chart reset
            // the autofit mode.
            XCRXRCCloudeMediaInformationViewModel.DataUpdated += UpdateFields;
            XCRXRCCloudeMediaInformationViewModel.DataCleared += DataCleared;

            XCRXRCLiveChartSettingsViewModel = new XCRXRCLiveChartSettingsViewModel(sensorType);
            XCRXLiveChartViewModel = new XCRXLiveChartViewModel(sensorType);
            XCRXLiveChartViewModel.ClearDataSourceEvent += DataCleared;

            RaisePropertiesChanged(nameof(DialogStyle), nameof(XCRXRCLiveChartSettingsViewModel), nameof(XCRXLiveChartViewModel));
        }

        /// <summary>
        /// Runs after the table data changes. It recomputes grid spacing, then replays the last raw
        /// measurement with a null list. In Avg or AvgWin mode this plots nothing but still
        /// advances the init counter and raises notifications. Finally it autofits unless
        /// DontUpdateAfterLoad is set.
        /// </summary>
        private void UpdateFields()
        {
            if (XCRXRCLiveChartSettingsViewModel != null)
            {
                XCRXRCLiveChartSettingsViewModel.UpdateGridSpacing();
            }
            RaisePropertiesChanged("TableDataSource");
            UpdateChartData(currentMeasurementValue, null);

            // Autofit after the data is updated if autofitting hasn't been used yet
            if (XCRXRCLiveChartSettingsViewModel != null && !XCRXRCLiveChartSettingsViewModel.DontUpdateAfterLoad)
            {
                XCRXRCLiveChartSettingsViewModel.AutoFitTo = XCRXRCLiveChartSettingsViewModel.CompareAndSet();
            }
        }

        /// <summary>
        /// Handles the DataCleared events
        /// </summary>
        private void DataCleared()
        {
            // Returns autofit to the Actual option after a clear, unless DontUpdateAfterLoad is
            // set.
            if (XCRXRCLiveChartSettingsViewModel != null && !XCRXRCLiveChartSettingsViewModel.DontUpdateAfterLoad)
            {
                XCRXRCLiveChartSettingsViewModel.AutoFitTo = XCRXRCLiveChartSettingsViewModel.AutoFitToOptions.Actual;
            }
        }

        /// <summary>
        /// Decides which single table item counts as matched. An item must stay inside its ellipse
        /// for at least MinMatchingTimeMs; it is then held as matched for 10 seconds. Example with
        /// 500 ms: the first hit at t=0 sets FirstMatch, and a hit at t=600 makes the item the
        /// candidate. Items are checked in table order, so the first qualifying item wins. Because
        /// the loop breaks there, later items keep their state for that call.
        /// </summary>
        private void CalculateIsMatched(XCRXCloudeMediaItemDataPoint sensorValue)
        {
            DateTime now = DateTime.Now;

            //Closest match closest to CurrentCapacitive and CurrentResistive
            XCRXCloudeMediaItem candidate = null;

            // Update the states of all items
            foreach (var item in XCRXRCCloudeMediaInformationViewModel.TableDataSource)
            {
                // With no function assigned, nothing ever matches; the count part of the result is
                // ignored here.
                bool isMatch = CheckPointInEllipseFunc?.Invoke(sensorValue, item).isMatch ?? false;

                if (isMatch)
                {
                    // Start matching
                    if (item.FirstMatch == default(DateTime))
                    {
                        item.FirstMatch = now;
                        item.MatchingInProgress = true;
                    }

                    // Check if it's been long enough since the first match
                    if (now - item.FirstMatch >= TimeSpan.FromMilliseconds(XCRXRCLiveChartSettingsViewModel.MinMatchingTimeMs))
                    {
                        candidate = item;
                        break;
                    }
                }
                else
                {
                    // An extended item keeps its FirstMatch. If the point re-enters it, the
                    // elapsed time already passes the threshold, so it becomes the candidate again
                    // at once and its MatchEnd is renewed.
                    if (!item.IsMatchedExtended)
                    {
                        // Reset only if not in extended match time
                        item.MatchingInProgress = false;
                        item.FirstMatch = default(DateTime);
                    }
                }
            }

            // If a candidate is found, extend its match time
            if (candidate != null)
            {
                // The candidate becomes the only extended match; every other item is reset
                // completely, including other extended ones.
                foreach (var item in XCRXRCCloudeMediaInformationViewModel.TableDataSource)
                {
                    if (item == candidate)
                    {
                        item.IsMatchedExtended = true;
                        item.MatchingInProgress = false;
                        item.MatchEnd = now.AddSeconds(10); // Extend the match time by 10 seconds
                    }
                    else
                    {
                        item.IsMatchedExtended = false;
                        item.MatchingInProgress = false;
                        item.FirstMatch = default(DateTime);
                        item.MatchEnd = default(DateTime);
                    }
                }
            }
            else
            {
                // Check if any items have extended match times
                foreach (var item in XCRXRCCloudeMediaInformationViewModel.TableDataSource)
                {
                    // Expiry is checked only on calls where no candidate was found, and only while
                    // matches are visible.
                    if (item.IsMatchedExtended && now >= item.MatchEnd)
                    {
                        // Extended match time has ended
                        item.IsMatchedExtended = false;
                        item.MatchingInProgress = false;
                        item.FirstMatch = default(DateTime);
                        item.MatchEnd = default(DateTime);
                    }
                }
            }

            RaisePropertiesChanged("TableDataSource");
        }

        /// <summary>
        /// Avg and AvgWin take the last element of sensorValues and read its averaged fields; every
        /// other mode reads sensorValue directly. For example, AvgWin with [a, b, c] plots
        /// c.AvgWinCapacitive and c.AvgWinResistive. If the list is null or empty in those modes,
        /// nothing is plotted but the init counter and notifications still run.
        /// </summary>
        public void UpdateChartData(XCRXSensorMeasurementItem sensorValue, List<XCRXSensorMeasurementItem> sensorValues)
        {
            XCRXSensorMeasurementItem actual = null;
            switch (XCRXRCLiveChartSettingsViewModel.AverageMode)
            {
                case XCRXRCLiveChartSettingsViewModel.AvgMode.Avg:
                case XCRXRCLiveChartSettingsViewModel.AvgMode.AvgWin:
                    if (sensorValues != null && sensorValues.Any())
                        actual = sensorValues.Last();
                    break;
                default:
                    actual = sensorValue;
                    break;
            }

            // local duplicate for measurement values used for resetting the current values
            currentMeasurementValue = sensorValue;

            if (actual != null)
            {
                double measurementCapacitive = actual.Capacitive;
                double measurementResistive = actual.Resistance;

                if (XCRXRCLiveChartSettingsViewModel.AverageMode == XCRXRCLiveChartSettingsViewModel.AvgMode.Avg)
                {
                    measurementCapacitive = actual.AvgCapacitive;
                    measurementResistive = actual.AvgResistive;
                }
                else if (XCRXRCLiveChartSettingsViewModel.AverageMode == XCRXRCLiveChartSettingsViewModel.AvgMode.AvgWin)
                {
                    measurementCapacitive = actual.AvgWinCapacitive;
                    measurementResistive = actual.AvgWinResistive;
                }

                // Requires LivePointSource to hold at least one element; indexing an empty
                // collection throws.
                var actualLivePointSource = LivePointSource[0];
                if (actualLivePointSource != null)
                {
                    actualLivePointSource.Capacitive = measurementCapacitive;
                    actualLivePointSource.Resistance = measurementResistive;
                    actualLivePointSource.IsActive = true;

                    // Order: settings receive the point first, then subscribers, then the settings
                    // get a snapshot of the table items for the curves.
                    XCRXRCLiveChartSettingsViewModel.SetActualMeasurementValue(actualLivePointSource);

                    // Fire the event to trigger the save in the other view model
                    DataPointAdded?.Invoke(actualLivePointSource);

                    // Set the measurement values for the curves
                    List<XCRXCloudeMediaItem> items = XCRXRCCloudeMediaInformationViewModel.TableDataSource.ToList();
                    XCRXRCLiveChartSettingsViewModel.SetMeasurementValues(items, actualLivePointSource);

                    // The chart receives the whole list, which is null when the call came from
                    // UpdateFields.
                    XCRXLiveChartViewModel.UpdateChartData(sensorValues);

                    // If the matches are visible calculate which candidate is the best match
                    if (XCRXRCLiveChartSettingsViewModel.MatchesVisibility == true)
                    {
                        CalculateIsMatched(actualLivePointSource);
                    }
                }
            }

            // The second call, counting both measurement calls and UpdateFields replays, fits the
            // view to all values.
            if (isInit)
            {
                initCounter++;
                if (initCounter == 2)
                {
                    isInit = false;
                    initCounter = 0;
                    XCRXRCLiveChartSettingsViewModel.FitToAllValues();
                }
            }

            RaisePropertiesChanged(nameof(IsLivePointActive), nameof(LivePointSource), "XCRXCarouselViewModel", "TableDataSource", "XCRXRCLiveChartSettingsViewModel", "XCRXLiveChartViewModel");
        }

        internal void SetIsAvgEnabled(bool isEnabled)
        {
            // Properties are raised again so bindings into the settings view model pick up the
            // changed visibility.
            XCRXRCLiveChartSettingsViewModel.SetAvgSettingsVisibility(isEnabled);
            RaisePropertiesChanged(nameof(XCRXRCLiveChartSettingsViewModel)); // Refresh the view model
        }

        internal void SeriesVisibility(bool visibility)
        {
            XCRXLiveChartViewModel.SeriesVisibility(visibility);
        }

        #region Commands
        /// <summary>
        /// A new command is built on every get. The dialog starts from the last raw capacitive and
        /// resistance values and a snapshot list of the table items.
        /// </summary>
        public ICommand AddActualValuesCommand
        {
            get => new DelegateCommand<object>((s) =>
            {
                if (currentMeasurementValue == null)
                    return;

                XCRXAddCloudeMediaItemDataPointViewModel vm = new XCRXAddCloudeMediaItemDataPointViewModel(currentMeasurementValue.Capacitive, currentMeasurementValue.Resistance)
                {
                    TableDataSource = XCRXRCCloudeMediaInformationViewModel.TableDataSource.ToList()
                };
                // ShowDialog is modal, so the unsubscribe below runs only after the dialog closes.
                vm.SubscribeToHost(this);
                
                UICommand saveCommand = new UICommand()
                {
                   Id = "save",
                   Caption = "Save value pair",
                   Command = new AsyncCommand<System.ComponentModel.CancelEventArgs>(async (cancelArg) =>
                   {
                       if (vm.HasChanges)
                       {
                           // First throws if no table item has the selected Id. Precalculate and
                           // UpdateFields refresh the curves and chart after the point is added.
                           var item = XCRXRCCloudeMediaInformationViewModel.TableDataSource.First(x => x.Id == vm.SelectedTableItemId);
                           item.Points.Add(vm.ResultValue);
                           item.Precalculate();
                           UpdateFields();
                       }
                   },
                   (cancelArgs) => vm.HasChanges),
                    Glyph = new Uri("pack://application:,,,/DevExpress.Images.v25.2;component/SvgImages/Spreadsheet/Hyperlink.svg"),
                    AsyncDisplayMode = AsyncDisplayMode.None,
                    IsDefault = true,
                    IsCancel = false,
                };
                UICommand saveRecordsCommand = new UICommand()
                {
                    Id = "saveRecords",
                    Caption = "Save records",
                    Command = new AsyncCommand<System.ComponentModel.CancelEventArgs>(async (cancelArg) =>
                    {
                        if (vm.HasRecordingChanges)
                        {
                            var item = XCRXRCCloudeMediaInformationViewModel.TableDataSource.First(x => x.Id == vm.SelectedTableItemId);
                            // A null recording result is treated as an empty list, so the item is
                            // still recalculated.
                            foreach(XCRXCloudeMediaItemDataPoint resultItem in vm.RecordingResult??new List<XCRXCloudeMediaItemDataPoint>())
                                item.Points.Add(resultItem);
                            item.Precalculate();
                            UpdateFields();
                        }
                    },
                   (cancelArgs) => vm.HasRecordingChanges),
                    Glyph = new Uri("pack://application:,,,/DevExpress.Images.v25.2;component/SvgImages/Spreadsheet/Hyperlink.svg"),
                    AsyncDisplayMode = AsyncDisplayMode.None,
                    IsDefault = true,
                    IsCancel = false,
                };
                UICommand cancelCommand = new UICommand()
                {
                    Id = "cancel",
                    Caption = "Cancel",
                    Glyph = new Uri("pack://application:,,,/DevExpress.Images.v25.2;component/SvgImages/Outlook Inspired/Cancel.svg"),
                    IsDefault = false,
                    IsCancel = true,
                };

                DialogService.ShowDialog(new[] { saveCommand, saveRecordsCommand, cancelCommand }, "Add actual values...", "XCRXAddCloudeMediaItemDataPointView", vm);

                vm.UnsubscribeFromHost(this);
            });
        }

        /// <summary>
        /// Shows the table editor with the larger style, then restores the default style. Grid
        /// spacing is recomputed afterwards because the table may have changed.
        /// </summary>
        public ICommand EditBtnCommand
        {
            get => new DelegateCommand<object>((s) =>
            {
                DialogStyle = DevExpressDialogStyle1;

                // Check if the style has a Width setter
                bool hasWidthSetter = DialogStyle.Setters.Any(c => c.GetType() == typeof(Setter) && ((Setter)c).Property == FrameworkElement.WidthProperty);

                // Check if the style has a Height setter
                bool hasHeightSetter = DialogStyle.Setters.Any(c => c.GetType() == typeof(Setter) && ((Setter)c).Property == FrameworkElement.HeightProperty);

                // WPF forbids adding setters to a sealed style, and a style is sealed once used.
                // The 800 by 400 size can therefore only be added before the style is first
                // applied.
                if (!hasWidthSetter && !DialogStyle.IsSealed)
                {
                    DialogStyle.Setters.Add(new Setter(FrameworkElement.WidthProperty, 800.0));
                }
                if (!hasHeightSetter && !DialogStyle.IsSealed)
                {
                    DialogStyle.Setters.Add(new Setter(FrameworkElement.HeightProperty, 400.0));
                }

                RaisePropertiesChanged(nameof(DialogStyle));
                DialogService.ShowDialog(new[] { new UICommand() { Id = "ok", Caption = "OK", IsDefault = true, IsCancel = false } }, I18N.XCRXRCLiveChartView_DataTableTab, "XCRXRCCloudeMediaInformationView", XCRXRCCloudeMediaInformationViewModel);
                DialogStyle = DevExpressDialogStyle;
                XCRXRCLiveChartSettingsViewModel.UpdateGridSpacing();
                RaisePropertiesChanged(nameof(DialogStyle), nameof(XCRXRCCloudeMediaInformationViewModel), "XCRXCarouselViewModel");
            });
        }

        public ICommand ChartSettingsCommand
        {
            get => new DelegateCommand<object>((s) =>
            {
                UICommand okCommand = new UICommand()
                {
                    Id = "ok",
                    Caption = "OK",
                    IsDefault = true,
                    IsCancel = false,
                };

                // The dialog edits the live settings view model directly, so changes apply without
                // a save step; OK only closes it.
                DialogService.ShowDialog(new[] { okCommand }, "RC LiveChart settings", "XCRXRCLiveChartSettingsView", XCRXRCLiveChartSettingsViewModel);
            });
        }
        #endregion

        /// <summary>
        /// Must be assigned from within the assembly before any item can match; only the isMatch
        /// part of its result is used in this class.
        /// </summary>
        public Func<XCRXCloudeMediaItemDataPoint, XCRXCloudeMediaItem, (bool isMatch, int count)> CheckPointInEllipseFunc { get; internal set; }
    }
}
