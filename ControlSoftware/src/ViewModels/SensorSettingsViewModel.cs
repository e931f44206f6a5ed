/*
 * Hosts the settings panel for one sensor. It always holds a sample rate editor, and optionally a
 * sensor-specific settings view model supplied by the caller. The constructors chain, each
 * building on the last: defaults first, then the sample rate editor, then the specific settings
 * with their events wired in. The undo and save buttons follow that view model's HasChanges. Its
 * connection-lost and save-finished events are re-raised from this class.
 */
using System;
using System.Windows;
using ControlSoftware.Models.Sensor;
using ControlSoftware.ViewModels.Interfaces;
using DevExpress.Mvvm;

namespace ControlSoftware.ViewModels
{
    public class SensorSettingsViewModel : ViewModelBase
    {
        private readonly IConnect _sensor;

        public bool UcIsEnabled
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public Visibility SsVisibility
        {
            get => GetValue<Visibility>();
            private set => SetValue(value);
        }

        public Visibility VsVisibility
        {
            get => GetValue<Visibility>();
            private set => SetValue(value);
        }
        public ISensorSettingsSensorSettingBase UcSensorSettingsSensorSettingBaseViewModel
        {
            get => GetValue<ISensorSettingsSensorSettingBase>();
            set => SetValue(value);
        }

        public UcSensorSampleRateViewModel UcSensorSampleRateViewModel
        {
            get => GetValue<UcSensorSampleRateViewModel>();
            set => SetValue(value);
        }
        public bool UndoAllIsEnabled
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }
        public bool SaveSettingsIsEnabled
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }
        public event EventHandler SaveSettingsFinished;
        public event EventHandler ConnectionLost;

        public SensorSettingsViewModel()
        {
            UcIsEnabled = true;
            SsVisibility = Visibility.Visible;
            VsVisibility = Visibility.Visible;
        }

        public SensorSettingsViewModel(IConnect sensor) : this()
        {
            _sensor = sensor;
            UcSensorSampleRateViewModel = new UcSensorSampleRateViewModel(_sensor);
            // With only a sensor, the SsVisibility section is hidden; the two-argument constructor
            // makes it visible again.
            SsVisibility = Visibility.Collapsed;
            VsVisibility = Visibility.Visible;

            RaisePropertiesChanged(
                nameof(UcSensorSampleRateViewModel),
                nameof(SsVisibility),
                nameof(VsVisibility)
            );
        }



        public SensorSettingsViewModel(IConnect sensor, ISensorSettingsSensorSettingBase sensorSettingsSensorSettingBase) : this(sensor)
        {
            // A null settings view model is rejected only after the chained constructor has
            // already built the sample rate editor.
            ArgumentNullException.ThrowIfNull(sensorSettingsSensorSettingBase, nameof(sensorSettingsSensorSettingBase));

            UcSensorSettingsSensorSettingBaseViewModel = sensorSettingsSensorSettingBase;
            // Both buttons follow HasChanges each time it changes. Until the first change
            // notification they keep their default value of false.
            UcSensorSettingsSensorSettingBaseViewModel.HasChangesChanged += (s, e) =>
            {
                UndoAllIsEnabled = UcSensorSettingsSensorSettingBaseViewModel.HasChanges;
                SaveSettingsIsEnabled = UcSensorSettingsSensorSettingBaseViewModel.HasChanges;
            };
            UcSensorSettingsSensorSettingBaseViewModel.ConnectionLost += (s, e) =>
            {
                OnConnectionLost();
            };
            UcSensorSettingsSensorSettingBaseViewModel.SaveSettingsFinished += (s, e) =>
            {
                OnSaveSettingsFinished();
            };
            SsVisibility = Visibility.Visible;
            VsVisibility = Visibility.Visible;

            RaisePropertiesChanged(
                nameof(UcSensorSampleRateViewModel),
                nameof(UcSensorSettingsSensorSettingBaseViewModel),
                nameof(UndoAllIsEnabled),
                nameof(SaveSettingsIsEnabled),
                nameof(SsVisibility),
                nameof(VsVisibility)
            );
        }

        private void OnSaveSettingsFinished()
        {
            // Event auslösen
            this.SaveSettingsFinished?.Invoke(this, EventArgs.Empty);
        }

        private void OnConnectionLost()
        {
            // Event auslösen
            ConnectionLost?.Invoke(this, EventArgs.Empty);
        }

        public void OnReloadData()
        {
            // This needs a constructor that took a sensor, because only those create the sample
            // rate editor. The specific settings view model may be absent.
            UcSensorSampleRateViewModel.ReloadData();
            UcSensorSettingsSensorSettingBaseViewModel?.ReloadData();
        }

        /// <summary>
        /// A new command is built on each property read. It does nothing when no settings view
        /// model was supplied.
        /// </summary>
        public DelegateCommand UndoAllCommand => new(() =>
        {
            UcSensorSettingsSensorSettingBaseViewModel?.UndoAll();
        });

        public AsyncCommand SaveSettingsCommand => new(async () =>
        {
            // Without a settings view model the command completes at once; otherwise it awaits
            // that view model's save.
            if (UcSensorSettingsSensorSettingBaseViewModel is not null)
                await UcSensorSettingsSensorSettingBaseViewModel.SaveSettingsAsync();
        });

    }
}
