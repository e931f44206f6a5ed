/*
 * Drives a live resistance/capacitance chart screen that combines a media table, a chart settings
 * view model and a carousel, and feeds every sensor measurement through them. UpdateChartData
 * picks the measured point for the current average mode and appends it to the active table items.
 * It then collects the items that match, hands the data to the settings, live chart and carousel,
 * and replaces the chart collection under a lock. Table edits raise DataUpdated, which runs
 * UpdateFields, which in turn reruns UpdateChartData with the last stored measurement. Only the
 * sensor-type constructor creates the child view models that these methods dereference.
 */
namespace ControlSoftware.ViewModels.XCRX
{
    using ControlSoftware.Models.XCRX;
    using ControlSoftware.Properties;
    using ControlSoftware.Views.XCRX;
    using DevExpress.Mvvm;
    using GALLANIX.Framework.Communication20.Protocol.ES2P;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// Main viewmodel for the XCRX RC Live Chart view.
    /// Orchestrates media table, LiveChart, Carousel, and settings.
    /// </summary>
    public class XCRXRCLiveChartViewModel : ViewModelBase
    {
        /// <summary>
        /// Each service is looked up from the services registered for the view every time one of
        /// these properties is read.
        /// </summary>
        protected ISaveFileDialogService SaveFileDialogService => GetService<ISaveFileDialogService>();
        protected IMessageBoxService MessageBoxService => GetService<IMessageBoxService>();
        IDispatcherService DispatcherService => GetService<IDispatcherService>();
        IDialogService DialogService => GetService<IDialogService>();
        protected IOpenFileDialogService OpenFileDialogService => GetService<IOpenFileDialogService>();

        /// <summary>
        /// Both styles come from the shared CommonStyles dictionary: the first is the normal dialog
        /// style, and the second is swapped in only while EditBtnCommand shows the media table
        /// dialog.
        /// </summary>
        private Style DevExpressDialogStyle;
        private Style DevExpressDialogStyle1;

        public Style DialogStyle
        {
            get => GetValue<Style>();
            set => SetValue(value);
        }

        /// <summary>
        /// There is no setter, so the view always binds to the same internalDataSource instance;
        /// new data reaches it through Clear/AddRange plus the explicit property change raised at
        /// the end of UpdateChartData.
        /// </summary>
        public ObservableCollection<XCRXMediaItem> MediaDataSource
        {
            get { return internalDataSource; }
        }
        /// <summary>
        /// Replaced with a new collection whenever UpdateChartData has a measured point; it then
        /// holds the non-measured items whose CalculateIsMatched reported a match for that point.
        /// </summary>
        public ObservableCollection<XCRXMediaItem> MatchesMediaSource
        {
            get => GetValue<ObservableCollection<XCRXMediaItem>>();
            set => SetValue(value);
        }

        public XCRXRCMediaInformationViewModel XCRXRCMediaInformationViewModel
        {
            get => GetValue<XCRXRCMediaInformationViewModel>();
            set => SetValue(value);
        }

        public XCRXRCLiveChartSettingsViewModel XCRXRCLiveChartSettingsViewModel
        {
            get => GetValue<XCRXRCLiveChartSettingsViewModel>();
            set => SetValue(value);
        }

        public bool DataLoaded
        {
            get => GetValue<bool>();
            set
            {
                SetValue(value);
            }
        }
        /// <summary>
        /// isInit and initCounter make FitToAllValues run once, on the second UpdateChartData call:
        /// call one sets the counter to 1, call two reaches 2, fits the chart and clears isInit, so
        /// no later call counts again.
        /// </summary>
        private bool isInit = true;
        private int initCounter = 0;
        RealTimeDataCollection<XCRXMediaItem> internalDataSource = new RealTimeDataCollection<XCRXMediaItem>();
        /// <summary>
        /// Serialises the Clear/AddRange pair on internalDataSource so the chart collection is
        /// rebuilt as one step.
        /// </summary>
        private object sync;

        // Status text
        public string StatusText
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        // Carousel extras
        public bool AddActualValuesEnabled
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }
        public Visibility CarouselVisibility
        {
            get => GetValue<Visibility>();
            set => SetValue(value);
        }
        public XCRXCarouselViewModel XCRXCarouselViewModel
        {
            get => GetValue<XCRXCarouselViewModel>();
            set => SetValue(value);
        }

        // Currently selected measurement value; saved upon selection of a row
        private XCRXSensorMeasurementItem? currentMeasurementValue;

        /// <summary>
        /// Loads the two dialog styles by pack URI and starts with the carousel collapsed; the
        /// table, settings and carousel view models stay null until the sensor-type constructor
        /// sets them.
        /// </summary>
        public XCRXRCLiveChartViewModel()
        {
            sync = new object();
            DataLoaded = true;

            // Initialize dialog styles
            var dict = new ResourceDictionary();
            dict.Source = new Uri("pack://application:,,,/Control%20Software;component/Styles/CommonStyles.xaml", UriKind.Absolute);
            DevExpressDialogStyle = (Style)dict["DevExpressDialogStyle"];
            DevExpressDialogStyle1 = (Style)dict["DevExpressDialogStyle1"];
            DialogStyle = DevExpressDialogStyle;
            CarouselVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// In Avg or AvgWin mode the displayed point is the last entry of sensorValues; in other
        /// modes it is sensorValue itself. For example, UpdateFields passes a null list, so in Avg
        /// mode sv stays null: the chart is refilled with only the active table rows, and
        /// MatchesMediaSource and the carousel are left as they were.
        /// </summary>
        public void UpdateChartData(XCRXSensorMeasurementItem? sensorValue, List<XCRXSensorMeasurementItem>? sensorValues)
        {
            XCRXSensorMeasurementItem? sv = null;
            switch (XCRXRCLiveChartSettingsViewModel.AverageMode)
            {
                case XCRXRCLiveChartSettingsViewModel.AvgMode.Avg:
                case XCRXRCLiveChartSettingsViewModel.AvgMode.AvgWin:
                    if (sensorValues != null && sensorValues.Any())
                    {
                        sv = sensorValues.Last();
                    }
                    break;
                default:
                    sv = sensorValue;
                    break;
            }
            currentMeasurementValue = sensorValue;

            List<XCRXMediaItem> newItems = new List<XCRXMediaItem>();
            var items = this.XCRXRCMediaInformationViewModel.TableDataSource.Where(c => c.IsActive);
            newItems.AddRange(items);
            // Everything in this block depends on a measured point; without one, only the table
            // rows reach the chart below.
            if (sv != null)
            {
                // Update Line series data to display actual measurement value
                var valueCap = sv.Capacitive;
                var valueRes = sv.Resistance;
                switch (this.XCRXRCLiveChartSettingsViewModel.AverageMode)
                {
                    case XCRXRCLiveChartSettingsViewModel.AvgMode.Avg:
                        valueCap = sv.AvgCapacitive;
                        valueRes = sv.AvgResistive;
                        break;
                    case XCRXRCLiveChartSettingsViewModel.AvgMode.AvgWin:
                        valueCap = sv.AvgWinCapacitive;
                        valueRes = sv.AvgWinResistive;
                        break;
                }
                // The measured point is appended after the table rows with zero tolerance; its
                // name is what the match loop below uses to skip it.
                var measuredDataPoint = new XCRXMediaItem()
                {
                    IsDefault = true,
                    Name = "Measured",
                    Capacitive = valueCap,
                    Resistance = valueRes,
                    Tolerance = 0,
                    ColorCode = Color.FromArgb(255, 227, 53, 41),
                    IsActive = true
                };
                newItems.Add(measuredDataPoint);

                MatchesMediaSource = new ObservableCollection<XCRXMediaItem>();
                // A table row whose name is literally "Measured" is skipped here as well, so it
                // never appears among the matches.
                foreach (var item in newItems.Where(c => c.Name != "Measured"))
                {
                    (bool isMatched, int tolerancePct) = item.CalculateIsMatched(valueCap, valueRes);
                    if (isMatched)
                    {
                        MatchesMediaSource.Add(item);
                    }
                }

                // Settings receive the measured point first and then the full list including it,
                // so they see the point before the values it belongs to.
                this.XCRXRCLiveChartSettingsViewModel.SetActualMeasurementValue(measuredDataPoint);
                this.XCRXRCLiveChartSettingsViewModel.SetMeasurementValues(newItems, null);

                // Update the LiveChart view model with measurement data
                this.XCRXCarouselViewModel.XCRXLiveChartViewModel.UpdateChartData(sensorValues);

                // Update carousel grid match states based on measured value
                this.XCRXCarouselViewModel.CalculateIsMatched(sv);
            }


            // MIMIC the older code to prevent collection modified exceptions
            lock (sync)
            {
                // Update the chart view with the new DataSource
                internalDataSource.Clear();
                internalDataSource.AddRange(newItems);
            }

            // Counts calls only until the initial fit has been done.
            if (isInit)
            {
                initCounter++;
                if (initCounter == 2)
                {
                    isInit = false;
                    initCounter = 0;
                    this.XCRXRCLiveChartSettingsViewModel.FitToAllValues();
                }
            }

            // Raised even when no measured point existed, because internalDataSource was refilled
            // in either case.
            RaisePropertiesChanged(nameof(MediaDataSource), nameof(MatchesMediaSource), nameof(XCRXCarouselViewModel));
        }
        /// <summary>
        /// Refreshes the chart settings, the tables, the chart data and the carousel.
        /// This method should be called whenever any of the fields need to be refreshed.
        /// </summary>
        private void UpdateFields()
        {
            if (XCRXRCLiveChartSettingsViewModel != null)
            {
                // Update grid spacing based on AutoFitTo mode
                XCRXRCLiveChartSettingsViewModel.UpdateGridSpacing();
            }

            // Update search grid data source (tables)
            RaisePropertiesChanged("TableDataSource");

            // Update chart data
            UpdateChartData(currentMeasurementValue, null);
            if (XCRXRCLiveChartSettingsViewModel != null
                && !this.XCRXRCLiveChartSettingsViewModel.DontUpdateAfterLoad)
            {
                this.XCRXRCLiveChartSettingsViewModel.AutoFitTo = this.XCRXRCLiveChartSettingsViewModel.CompareAndSet();
            }

            // Update carousel with the media items
            XCRXCarouselViewModel.UpdateMediaItems(XCRXRCMediaInformationViewModel.TableDataSource.ToList());
        }

        /// <summary>
        /// The table view model is subscribed to UpdateFields before the settings and carousel
        /// exist. The carousel gets this same settings instance, so chart settings changed in
        /// either place are shared.
        /// </summary>
        public XCRXRCLiveChartViewModel(SensorType sensorType)
            : this()
        {
            // Initialize the media information view model
            this.XCRXRCMediaInformationViewModel = new XCRXRCMediaInformationViewModel(sensorType);
            this.XCRXRCMediaInformationViewModel.DataUpdated += UpdateFields;
            this.XCRXRCLiveChartSettingsViewModel = new XCRXRCLiveChartSettingsViewModel(sensorType);

            // Initialize carousel ViewModel with shared settings (single source of truth)
            this.XCRXCarouselViewModel = new XCRXCarouselViewModel(sensorType, this.XCRXRCLiveChartSettingsViewModel);
            {
                // Initialize carousel add-values host
                this.XCRXCarouselViewModel.AddActualValuesRequested += (s, e) => AddActualValuesCommand.Execute(null);
                this.XCRXCarouselViewModel.EditBtnRequested += (s, e) => EditBtnCommand.Execute(null);
                this.XCRXCarouselViewModel.ChartSettingsRequested += (s, e) => ChartSettingsCommand.Execute(null);
            }
            // The carousel is shown only when the application runs in developer mode.
            CarouselVisibility = AppMode.IsDevMode ? Visibility.Visible : Visibility.Collapsed;

            MatchesMediaSource = new ObservableCollection<XCRXMediaItem>();

            // Raise property changed for Dialogstyle
            RaisePropertiesChanged(nameof(DialogStyle), nameof(XCRXRCLiveChartSettingsViewModel));
        }

        /// <summary>
        /// Forwards to the carousel's live chart and re-raises the carousel property so bindings
        /// re-read it.
        /// </summary>
        internal void SeriesVisibility(bool visibility)
        {
            this.XCRXCarouselViewModel.XCRXLiveChartViewModel.SeriesVisibility(visibility);
            RaisePropertiesChanged(nameof(XCRXCarouselViewModel));
        }

        internal void SetIsAvgEnabled(bool isEnabled)
        {
            this.XCRXRCLiveChartSettingsViewModel.SetAvgSettingsVisibility(isEnabled);
            RaisePropertiesChanged(nameof(XCRXRCLiveChartSettingsViewModel));
        }

        /// <summary>
        /// Each read of the property builds a new command. Nothing happens until UpdateChartData
        /// has stored a measurement, and the dialog is pre-filled with the raw readings, not the
        /// averaged ones.
        /// </summary>
        public ICommand AddActualValuesCommand
        {
            get
            {
                return new DelegateCommand<object>((s) =>
                {
                    if (currentMeasurementValue == null)
                    {
                        return;
                    }

                    var vm = new XCRXAddRCMeasurementPointViewModel(currentMeasurementValue.Capacitive, currentMeasurementValue.Resistance);
                    var okCommand = new UICommand()
                    {
                        Id = "save",
                        Caption = "Save",
                        Command = new AsyncCommand<System.ComponentModel.CancelEventArgs>(async (cancelArg) =>
                        {
                            if (vm.HasChanges)
                            {
                                // The new Id is one more than the largest existing Id, or 1 for an
                                // empty table; with Ids 3 and 7 the new row gets 8.
                                int newId = XCRXRCMediaInformationViewModel.TableDataSource.Any() ? XCRXRCMediaInformationViewModel.TableDataSource.Max(x => x.Id) + 1 : 1;
                                var item = new XCRXMediaItem()
                                {
                                    Id = newId,
                                    Name = vm.ResultValue.Name,
                                    Capacitive = vm.ResultValue.Capacitive,
                                    Resistance = vm.ResultValue.Resistance,
                                    Tolerance = vm.ResultValue.Tolerance,
                                    IsActive = true,
                                    ColorCode = Color.FromArgb(255, 200, 40, 60)
                                };

                                // The row is added active, so the UpdateFields call right after it
                                // puts the row on the chart and in the carousel.
                                XCRXRCMediaInformationViewModel.TableDataSource.Add(item);
                                // Refresh all fields after collection edits
                                UpdateFields();
                            }
                        }, (cancelArgs) => vm.HasChanges),
                        Glyph = new Uri("pack://application:,,,/DevExpress.Images.v25.2;component/SvgImages/Spreadsheet/Hyperlink.svg"),
                        AsyncDisplayMode = DevExpress.Mvvm.AsyncDisplayMode.Wait,
                        IsDefault = true,
                        IsCancel = false,
                    };
                    var cancelCommand = new UICommand()
                    {
                        Id = "cancel",
                        Caption = "Cancel",
                        Glyph = new Uri("pack://application:,,,/DevExpress.Images.v25.2;component/SvgImages/Outlook Inspired/Cancel.svg"),
                        IsDefault = false,
                        IsCancel = true
                    };
                    // Passes the view name as a string, so the dialog service resolves
                    // XCRXAddRCMeasurementPointView by name with vm as its view model.
                    DialogService.ShowDialog(
                        new List<UICommand>() { okCommand, cancelCommand },
                        "Add actual values...",
                        nameof(XCRXAddRCMeasurementPointView),
                        vm
                    );
                });
            }
        }


        public ICommand EditBtnCommand
        {
            get
            {
                // Switches to the wider dialog style before the table dialog opens and restores
                // the normal style once ShowDialog returns after the modal dialog closes.
                return new DelegateCommand<object>((s) =>
                {
                    DialogStyle = DevExpressDialogStyle1;

                    // Set size of dialog
                    bool hasSizeWidthSetter = DialogStyle.Setters.Any(c => c.GetType() == typeof(Setter) && ((Setter)c).Property == FrameworkElement.WidthProperty);
                    bool hasSizeHeightSetter = DialogStyle.Setters.Any(c => c.GetType() == typeof(Setter) && ((Setter)c).Property == FrameworkElement.HeightProperty);
                    if (!hasSizeWidthSetter && !DialogStyle.IsSealed) DialogStyle.Setters.Add(new Setter(FrameworkElement.WidthProperty, 800.0));
                    if (!hasSizeHeightSetter && !DialogStyle.IsSealed) DialogStyle.Setters.Add(new Setter(FrameworkElement.HeightProperty, 400.0));
                    RaisePropertiesChanged(nameof(DialogStyle));
                    var okCommand = new UICommand() { Id = "ok", Caption = "OK", IsDefault = true, IsCancel = false };
                    // The live table view model is edited directly and only an OK button is
                    // offered, so changes made in the dialog are not rolled back.
                    DialogService.ShowDialog(
                        new List<UICommand>() { okCommand },
                        I18N.XCRXRCLiveChartView_DataTableTab,
                        nameof(XCRXRCMediaInformationView),
                        XCRXRCMediaInformationViewModel
                    );

                    DialogStyle = DevExpressDialogStyle;
                    // Grid spacing is recomputed after the dialog because table edits may have
                    // changed the value range.
                    this.XCRXRCLiveChartSettingsViewModel.UpdateGridSpacing();
                    // raise property changed after restoring the dialog style
                    RaisePropertiesChanged(nameof(DialogStyle), nameof(XCRXRCMediaInformationViewModel), nameof(XCRXCarouselViewModel), nameof(MediaDataSource), nameof(MatchesMediaSource));
                });
            }
        }

        public ICommand ChartSettingsCommand
        {
            get
            {
                return new DelegateCommand<object>((s) =>
                {
                    var okCommand = new UICommand() { Id = "ok", Caption = "OK", IsDefault = true, IsCancel = false };
                    // Shows the shared settings view model itself, so edits take effect
                    // immediately for the chart and the carousel; only OK is offered.
                    DialogService.ShowDialog(
                        new List<UICommand>() { okCommand },
                        "RC LiveChart settings",
                        nameof(XCRXRCLiveChartSettingsView),
                        XCRXRCLiveChartSettingsViewModel
                    );
                });
            }
        }
    }
}
