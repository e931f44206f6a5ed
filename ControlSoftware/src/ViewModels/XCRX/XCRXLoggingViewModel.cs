/*
 * Logging view model for XCRX sensors that chooses, from the sensor type, which measurement
 * columns are logged and builds an XCRXMeasurementLogger with those flags and the dev-mode flag.
 * The export commands pass callbacks to the base class's export routines. The normal export writes
 * Excel or CSV depending on the chosen file filter. The test-suite export also passes the sensor
 * type and sample rate. The test-suite export button is shown only in dev mode.
 */
using DevExpress.Mvvm;
using ControlSoftware.Models.Helper;
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using ControlSoftware.Models;

namespace ControlSoftware.ViewModels.XCRX
{
    public class XCRXLoggingViewModel<TSensorMeasurementItem> : LoggingViewModelBase<TSensorMeasurementItem> where TSensorMeasurementItem : ISensorMeasurementItem
    {
        // Properties ///////////////////////////////////////////////////////////////////////////////////////////////////
        public bool CapacitiveVisibility
        {
            get { return GetValue<bool>(nameof(CapacitiveVisibility)); }
            set { SetValue(value, nameof(CapacitiveVisibility)); }
        }

        public bool ResistanceVisibility
        {
            get { return GetValue<bool>(nameof(ResistanceVisibility)); }
            set { SetValue(value, nameof(ResistanceVisibility)); }
        }

        public Visibility ExportTsVisibility
        {
            get { return GetValue<Visibility>(nameof(ExportTsVisibility)); }
            set { SetValue(value, nameof(ExportTsVisibility)); }
        }

        // Felder ///////////////////////////////////////////////////////////////////////////////////////////////////////
        private IUcSensorDataViewModel sensorDataViewModel;
        /// <summary>
        /// Local copies of the visibility flags. They are set together with the bindable properties
        /// and handed to the logger when it is constructed.
        /// </summary>
        private bool _capacitiveVisibility;
        private bool _resistanceVisibility;
        private IMeasurementLogger<TSensorMeasurementItem> loggingHelper;
        private int sampleRate;

        // Konstruktoren ////////////////////////////////////////////////////////////////////////////////////////////////
        public XCRXLoggingViewModel()
        {
            // Runs first in every constructor, so the test-suite export is shown or collapsed
            // before anything else is set up.
            ExportTsVisibility = AppMode.IsDevMode ? Visibility.Visible : Visibility.Collapsed;
        }

        public XCRXLoggingViewModel(IUcSensorDataViewModel sensorDataViewModel, int sampleRate)
            : this()
        {
            // A null sensor data view model throws here, before any state is set.
            ArgumentNullException.ThrowIfNull(sensorDataViewModel, nameof(sensorDataViewModel));
            this.sensorDataViewModel = sensorDataViewModel;
            this.sampleRate = sampleRate;

            // Sensor types other than QCRX, QCRA and LCRX leave both flags false, so the logger
            // gets neither column.
            switch (this.sensorDataViewModel.SensorType)
            {
                case SensorType.QCRX:
                case SensorType.QCRA:
                    {
                        CapacitiveVisibility = true;
                        ResistanceVisibility = true;
                        _capacitiveVisibility = true;
                        _resistanceVisibility = true;
                        break;
                    }
                case SensorType.LCRX:
                    {
                        CapacitiveVisibility = true;
                        ResistanceVisibility = false;
                        _capacitiveVisibility = true;
                        _resistanceVisibility = false;
                        break;
                    }
                default:
                    break;
            }

            // Must come after the switch, because the logger receives the flag values as they are
            // at this point. Changing the properties later does not affect it.
            loggingHelper = new XCRXMeasurementLogger<TSensorMeasurementItem>(sensorDataViewModel, _capacitiveVisibility, _resistanceVisibility, AppMode.IsDevMode);
        }

        // Methoden ///////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Sets the current measurement list.
        /// </summary>
        public void UpdateLoggingData(TSensorMeasurementItem item)
        {
            // Set Log Data 
            base.UpdateLoggingData(item);
        }

        /// <summary>
        /// Sets the current measurement list.
        /// </summary>
        public void UpdateLoggingData(List<TSensorMeasurementItem> items)
        {
            // Set Log Data 
            base.UpdateLoggingData(items);
        }

        // Befehle ////////////////////////////////////////////////////////////////////////////////////////////////////
        public ICommand ExportCommand
        {
            get
            {
                // Each read of the property creates a new command.
                return new AsyncCommand(async () =>
                {
                    await base.ExportAsync((fullFileName, dateTime, logOperator, logDescription, data, filterIndex) =>
                    {
                        // Filter index 1 writes Excel and 2 writes CSV. Any other index writes
                        // nothing but still completes normally.
                        if (filterIndex == 1)
                        {
                            loggingHelper.CreateExcel(fullFileName, dateTime, logOperator, logDescription, data);
                        }
                        else if (filterIndex == 2)
                        {
                            loggingHelper.CreateCsv(fullFileName, dateTime, logOperator, logDescription, data);
                        }

                        // The writers are called synchronously, so a completed task is returned.
                        return Task.CompletedTask;
                    });
                });
            }
        }

        public ICommand ExportTsCommand
        {
            get
            {
                return new AsyncCommand(async () =>
                {
                    await base.ExportTestSuiteAsync((fullFileName, data) =>
                    {
                        // The test suite uses the sample rate fixed in the constructor and the
                        // sensor type read at export time.
                        loggingHelper.CreateTestSuite(sensorDataViewModel.SensorType, sampleRate, fullFileName, data);

                        return Task.CompletedTask;
                    });
                });
            }
        }
    }
}
