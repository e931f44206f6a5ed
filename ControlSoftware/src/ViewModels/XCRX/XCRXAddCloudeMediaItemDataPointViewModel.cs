/*
 * Collects one capacitive/resistance data point for a chosen table item and can also record a
 * series of points streamed from a live chart host. EditValueChanging takes the selected item id
 * and freezes the current Capacitive and Resistance into ResultValue. RecordingBtnCommand starts
 * or stops recording. Host_DataPointAdded receives the host's points once SubscribeToHost has
 * attached it, and copies them into RecordingResult up to RecordingCount. A caller that subscribes
 * should later call UnsubscribeFromHost with the same host to detach the handler.
 */
using ControlSoftware.Models;
using ControlSoftware.Models.XCRX;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Xpf;
using DevExpress.Xpf.Editors;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace ControlSoftware.ViewModels.XCRX
{
    public class XCRXAddCloudeMediaItemDataPointViewModel : ViewModelBase
    {
        private bool _recordingToggleState;

        #region [Constants]
        /// <summary>
        /// These are the recording button labels; while points arrive, the stop label gets a
        /// "(count/limit)" suffix.
        /// </summary>
        public const string StartRecordingBtnContent = "Start recording";
        public const string StopRecordingBtnContent = "Stop recording";
        #endregion [Constants]

        #region [Services]
        private IDispatcherService DispatcherService => GetService<IDispatcherService>();
        #endregion [Services]

        #region [Count]
        public double Capacitive { get => GetValue<double>(); set => SetValue(value); }
        public double Resistance { get => GetValue<double>(); set => SetValue(value); }
        public List<XCRXCloudeMediaItem> TableDataSource { get; internal set; } = new List<XCRXCloudeMediaItem>();
        public XCRXCloudeMediaItemDataPoint ResultValue { get; private set; }
        /// <summary>
        /// This is null until a non-empty edit value is parsed as an int.
        /// </summary>
        public int? SelectedTableItemId { get; set; }
        public bool HasChanges { get => GetValue<bool>(); set => SetValue(value); }
        #endregion [Count]

        #region [Recording]
        public bool HasRecordingChanges { get => GetValue<bool>(); set => SetValue(value); }
        public List<XCRXCloudeMediaItemDataPoint> RecordingResult { get => GetValue<List<XCRXCloudeMediaItemDataPoint>>(); set => SetValue(value); }
        /// <summary>
        /// Each recorded point becomes "C:x, R:y", joined by a comma and a line break; for example,
        /// points (1,2) and (3,4) give "C:1, R:2,\r\nC:3, R:4". A null list gives an empty string.
        /// </summary>
        public string RecordingCollectionString => string.Join(",\r\n", RecordingResult?.Select(item => $"C:{item.Capacitive}, R:{item.Resistance}") ?? new List<string>()); 

        public string RecordingBtnContent { get => GetValue<string>(); set => SetValue(value); }
        public bool IsRecording { get => GetValue<bool>(); set => SetValue(value); }
        public int RecordingCount { get => GetValue<int>(); set => SetValue(value); }
        public bool EnableRecording { get => GetValue<bool>(); set => SetValue(value); }
        #endregion [Recording]

        /// <summary>
        /// RecordingCount starts at 1, so by default a recording keeps a single point.
        /// </summary>
        public XCRXAddCloudeMediaItemDataPointViewModel()
        {
            this.Capacitive = 0;
            this.Resistance = 0;
            this.RecordingBtnContent = StartRecordingBtnContent;
            this.RecordingCount = 1;
        }
        public XCRXAddCloudeMediaItemDataPointViewModel(double capacitive, double resistance)
        {
            this.Capacitive = capacitive;
            this.Resistance = resistance;
            this.RecordingBtnContent = StartRecordingBtnContent;
            this.RecordingCount = 1;
        }

        /// <summary>
        /// Recording runs only while IsRecording is true and fewer than RecordingCount points are
        /// stored. Each point is copied, so it is independent of the host's object. With
        /// RecordingCount 3, the third point shows "Stop recording (3/3)" but IsRecording stays
        /// true. Only the next point to arrive takes the else branch, which stops recording and
        /// restores the start label.
        /// </summary>
        private void Host_DataPointAdded(XCRXCloudeMediaItemDataPoint point)
        {
            if (this.RecordingResult == null)
                this.RecordingResult = new List<XCRXCloudeMediaItemDataPoint>();

            if (this.IsRecording && this.RecordingResult.Count < this.RecordingCount)
            {
                this.RecordingResult.Add(new XCRXCloudeMediaItemDataPoint
                {
                    Capacitive = point.Capacitive,
                    Resistance = point.Resistance,
                    IsActive = point.IsActive
                });
                this.RecordingBtnContent = $"{StopRecordingBtnContent} ({this.RecordingResult.Count}/{this.RecordingCount})";
            }
            else
            {
                this.IsRecording = false;
                this.RecordingBtnContent = StartRecordingBtnContent;
            }

            // List.Add does not go through SetValue, and RecordingCollectionString is computed, so
            // their notifications are raised here.
            RaisePropertiesChanged(
                nameof(IsRecording), 
                nameof(RecordingBtnContent), 
                nameof(RecordingResult), 
                nameof(RecordingCollectionString), 
                nameof(HasRecordingChanges));
        }

        #region [ICommands]
        /// <summary>
        /// The new value's text must parse as an int, which becomes the selected item id.
        /// ResultValue takes Capacitive and Resistance as they are at selection time; later edits
        /// do not update it. An empty or null value clears the result and disables recording.
        /// </summary>
        public ICommand<EditValueChangingEventArgs> EditValueChanging => new DelegateCommand<EditValueChangingEventArgs>((args) =>
        {
            if (args.NewValue != null &&
                !string.IsNullOrEmpty(args.NewValue.ToString()))
            {
                this.SelectedTableItemId = int.Parse(args.NewValue.ToString());
                this.ResultValue = new XCRXCloudeMediaItemDataPoint()
                {
                    Capacitive = Capacitive,
                    Resistance = Resistance,
                    IsActive = true
                };

                this.EnableRecording = true;
                this.HasChanges = true;
            }
            else
            {
                this.ResultValue = null;
                this.HasChanges = false;
                this.EnableRecording = false;
            }

            // ResultValue and SelectedTableItemId are plain properties without change
            // notification, so they are raised here.
            RaisePropertiesChanged(nameof(ResultValue), nameof(SelectedTableItemId), nameof(HasChanges), nameof(EnableRecording));
        });

        /// <summary>
        /// A null host is ignored. Each call adds another handler, so subscribing twice would
        /// process every point twice.
        /// </summary>
        public void SubscribeToHost(XCRXRCCloudeLiveChartViewModel host)
        {
            if (host == null)
                return;

            host.DataPointAdded += Host_DataPointAdded;
        }

        public void UnsubscribeFromHost(XCRXRCCloudeLiveChartViewModel host)
        {
            if (host == null)
                return;

            host.DataPointAdded -= Host_DataPointAdded;
        }

        /// <summary>
        /// Starting a recording always replaces RecordingResult with an empty list, which discards
        /// earlier results. Stopping by hand keeps the points gathered so far. HasRecordingChanges
        /// is set when a recording starts and is not reset here.
        /// </summary>
        public ICommand<object> RecordingBtnCommand => new DelegateCommand(() =>
        {
            if (!this.IsRecording)
            {
                if (this.RecordingResult == null)
                    this.RecordingResult = new List<XCRXCloudeMediaItemDataPoint>();

                this.RecordingResult = new List<XCRXCloudeMediaItemDataPoint>();
            }

            this.IsRecording = !this.IsRecording;

            if (this.IsRecording)
            {
                this.RecordingBtnContent = StopRecordingBtnContent;
                this.HasRecordingChanges = true;
            }
            else
            {
                this.RecordingBtnContent = StartRecordingBtnContent;
            }

            RaisePropertiesChanged(
                nameof(IsRecording), 
                nameof(RecordingBtnContent), 
                nameof(RecordingResult), 
                nameof(RecordingCollectionString), 
                nameof(HasRecordingChanges));
        });
        #endregion [ICommands]
    }
}
