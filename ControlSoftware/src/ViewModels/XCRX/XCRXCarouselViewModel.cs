/*
 * Keeps a list of media items and, for each incoming sensor measurement, picks at most one item as
 * matched once its match has lasted long enough. UpdateMediaItems copies plain media items into
 * extended items that carry a first-match time and an in-progress flag. CalculateIsMatched updates
 * that state on every measurement, using the minimum matching time from the settings view model
 * passed to the second constructor. When the live chart clears its data, all match state is reset.
 * The three commands only raise events, and the owner of this view model acts on them.
 */
using ControlSoftware.Models.XCRX;
using DevExpress.Mvvm;
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;

namespace ControlSoftware.ViewModels.XCRX
{
    public class XCRXCarouselViewModel : ViewModelBase
    {
        // Felder////////////////////////////////////////////////////////////////////////////////////////////////////////
        private XCRXRCLiveChartSettingsViewModel liveChartSettingsViewModel;

        // Properties////////////////////////////////////////////////////////////////////////////////////////////////////
        public class ExtendedXCRXMediaItem : XCRXMediaItem
        {
            /// <summary>
            /// True only for the item picked as matched. It stays true through later non-matching
            /// readings until another item is picked or the chart is cleared.
            /// </summary>
            public bool IsMatchedExtended
            {
                get { return GetValue<bool>(nameof(IsMatchedExtended)); }
                set { SetValue(value, nameof(IsMatchedExtended)); }
            }

            /// <summary>
            /// The default DateTime value means no match is being timed. Otherwise it holds the
            /// time of the first reading in the current run of matching readings.
            /// </summary>
            public DateTime FirstMatch { get; set; }

            /// <summary>
            /// Set when timing of a match starts. Cleared when the item is picked, or when its run
            /// of matches ends before it was picked.
            /// </summary>
            public bool MatchingInProgress { get; set; }
        }

        public System.Collections.ObjectModel.ObservableCollection<ExtendedXCRXMediaItem> MatchesMediaSource
        {
            get { return GetValue<System.Collections.ObjectModel.ObservableCollection<ExtendedXCRXMediaItem>>(nameof(MatchesMediaSource)); }
            set { SetValue(value, nameof(MatchesMediaSource)); }
        }

        public XCRXLiveChartViewModel XCRXLiveChartViewModel
        {
            get { return GetProperty(() => XCRXLiveChartViewModel); }
            set { SetProperty(() => XCRXLiveChartViewModel, value); }
        }

        public event EventHandler? AddActualValuesRequested;
        public event EventHandler? EditBtnRequested;
        public event EventHandler? ChartSettingsRequested;

        public XCRXCarouselViewModel()
        {
            // The parameterless path builds a chart with no panes and an empty item list.
            XCRXLiveChartViewModel = new XCRXLiveChartViewModel();
            MatchesMediaSource = [];
        }

        public XCRXCarouselViewModel(SensorType sensorType, XCRXRCLiveChartSettingsViewModel liveChartSettingsViewModel)
            : this()
        {
            // Replaces the chart made by this(), so the clear handler below is attached to the
            // chart that is actually used.
            XCRXLiveChartViewModel = new XCRXLiveChartViewModel(sensorType);
            // Clearing the chart discards the match history, so every item goes back to unmatched
            // and untimed.
            XCRXLiveChartViewModel.ClearDataSourceEvent += () => 
            {
                foreach (var item in MatchesMediaSource)
                {
                    item.IsMatchedExtended = false;
                    item.MatchingInProgress = false;
                    item.FirstMatch = default;
                }

                RaisePropertiesChanged(nameof(MatchesMediaSource));
            };

            this.liveChartSettingsViewModel = liveChartSettingsViewModel;
        }

        public void UpdateMediaItems(List<XCRXMediaItem> mediaItems)
        {
            // Builds a new collection and replaces the old one, so match state from earlier items
            // is lost. IsMatchedExtended, FirstMatch and MatchingInProgress are not copied and
            // start at their defaults.
            MatchesMediaSource = new System.Collections.ObjectModel.ObservableCollection<ExtendedXCRXMediaItem>(mediaItems.ConvertAll(item => new ExtendedXCRXMediaItem
            {
                Id = item.Id,
                Name = item.Name,
                Capacitive = item.Capacitive,
                Resistance = item.Resistance,
                ColorCode = item.ColorCode,
                Tolerance = item.Tolerance,
                IsDefault = item.IsDefault,
                CalculatedMarkerSizeCapa = item.CalculatedMarkerSizeCapa,
                CalculatedMarkerSizeRes = item.CalculatedMarkerSizeRes,
                IsMatched = item.IsMatched,
                MatchPercentage = item.MatchPercentage,
                IsActive = item.IsActive
            }));
        }

        internal void CalculateIsMatched(XCRXSensorMeasurementItem sensorValue)
        {
            // Takes one timestamp per pass, so every item is timed against the same instant.
            DateTime now = DateTime.Now;
            ExtendedXCRXMediaItem? firstMatchingItem = null;

            foreach (var item in MatchesMediaSource)
            {
                var (isMatched, matchingInPercent) = item.CalculateIsMatched(sensorValue.Capacitive, sensorValue.Resistance);

                if (isMatched)
                {
                    // The first matching reading starts the timer. Later matching readings keep
                    // the original start time.
                    if (item.FirstMatch == default)
                    {
                        item.FirstMatch = now;
                        item.MatchingInProgress = true;
                    }

                    // Example: with MinMatchingTimeMs = 500, a first match at 0 ms and readings at
                    // 200 ms and 600 ms, the item is picked at 600 ms. With 0, it is picked on its
                    // first matching reading.
                    if ((now - item.FirstMatch) >= TimeSpan.FromMilliseconds(liveChartSettingsViewModel.MinMatchingTimeMs))
                    {
                        firstMatchingItem = item;
                        // Stops at the first item in collection order that has matched long
                        // enough. Items after it are not evaluated in this pass.
                        break;
                    }
                }
                else
                {
                    // An already picked item keeps its state when a reading stops matching. Any
                    // other item loses its timer, so its next match starts timing from zero.
                    if (!item.IsMatchedExtended)
                    {
                        item.MatchingInProgress = false;
                        item.FirstMatch = default;
                    }
                }
            }

            // If no item reached the minimum time, the current pick stays as it is.
            if (firstMatchingItem != null)
            {
                foreach (var item in MatchesMediaSource)
                {
                    // Compares references, so exactly one item keeps the pick and every other item
                    // is fully reset.
                    if (item == firstMatchingItem)
                    {
                        item.IsMatchedExtended = true;
                        item.MatchingInProgress = false;
                    }
                    else
                    {
                        item.IsMatchedExtended = false;
                        item.MatchingInProgress = false;
                        item.FirstMatch = default;
                    }
                }
            }

            RaisePropertiesChanged(nameof(MatchesMediaSource));
        }

        public ICommand AddActualValuesCommand
        {
            get
            {
                // Each read of the property creates a new command. The command parameter is
                // ignored.
                return new DelegateCommand<object>((s) =>
                {
                    AddActualValuesRequested?.Invoke(this, EventArgs.Empty);
                });
            }
        }

        public ICommand EditBtnCommand
        {
            get
            {
                return new DelegateCommand<object>((s) =>
                {
                    EditBtnRequested?.Invoke(this, EventArgs.Empty);
                });
            }
        }

        public ICommand ChartSettingsCommand
        {
            get
            {
                return new DelegateCommand<object>((s) =>
                {
                    ChartSettingsRequested?.Invoke(this, EventArgs.Empty);
                });
            }
        }
    }
}
