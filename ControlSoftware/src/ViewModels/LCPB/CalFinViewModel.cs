/*
 * Final page of the two-point calibration wizard, holding the lower and upper results and sensor
 * data for display. The calibration type passed to the constructor decides how the page can be
 * finished. For PWM, a button panel is shown and Finish opens only after ExportCommand or
 * SaveCommand has raised its event. For any other type, the panel is hidden and Finish is allowed
 * at once. Next and Back both re-apply this rule.
 */
using System;
using System.Windows;
using System.Windows.Input;
using DevExpress.Mvvm;
using GALLANIX.Framework.Communication20.Protocol.ES2P;

namespace ControlSoftware.ViewModels.LCPB
{
    public class CalFinViewModel : TwoPointPageViewModel
    {
        /// <summary>
        /// Fixed at construction and read by SetCalibrationType each time the page is entered.
        /// </summary>
        private LCPBTwoPointCalibrationWizardViewModel.CalibrationType calibrationType;

        #region Events

        /// <summary>
        /// Raised by ExportCommand; subscribers do the exporting.
        /// </summary>
        public event EventHandler Export;

        public event EventHandler Save;

        #endregion

        #region Properties

        public UcSensorDataViewModel SensorData { get => GetValue<UcSensorDataViewModel>(); set => SetValue(value); }



        public string LowerValue { get => GetValue<string>(); set => SetValue(value); }

        public string LowerMeasurementValues { get => GetValue<string>(); set => SetValue(value); }

        public string UpperValue { get => GetValue<string>(); set => SetValue(value); }

        public string UpperMeasurementValues { get => GetValue<string>(); set => SetValue(value); }

        #endregion



        public Visibility BtnPanelVisibility { get => GetValue<Visibility>(); set => SetValue(value); }



        /// <summary>
        /// Next starts disabled because this is the last page; SetCalibrationType then decides
        /// whether Finish is open.
        /// </summary>
        public CalFinViewModel(string title, string info, TwoPointPageTypes type, UcLevelViewModel ucLevelViewModel, LCPBTwoPointCalibrationWizardViewModel.CalibrationType calibrationType) : base(title, info, type, ucLevelViewModel)
        {
            this.calibrationType = calibrationType;

            AllowNext = false;
            AllowBack = true;

            SetCalibrationType();
        }

        /// <summary>
        /// For PWM, AllowFinish is left as it is, so Finish waits for Export or Save; any other
        /// type hides the panel and opens Finish here.
        /// </summary>
        private void SetCalibrationType()
        {
            if (calibrationType == LCPBTwoPointCalibrationWizardViewModel.CalibrationType.PWM)
            {
                BtnPanelVisibility = Visibility.Visible;
            }

            else
            {
                BtnPanelVisibility = Visibility.Collapsed;
                AllowFinish = true;
            }


            // Notifies bindings of the panel visibility after it is set.
            RaisePropertiesChanged(nameof(BtnPanelVisibility));
        }

        /// <summary>
        /// Entering the page, from either direction, only recomputes panel visibility and Finish.
        /// </summary>
        public override void Next(SensorType sensorType)
        {
            SetCalibrationType();
        }

        public override void Back(SensorType sensorType)
        {
            Next(sensorType);
        }

        /// <summary>
        /// Locks every navigation button on this page.
        /// </summary>
        public override void DisableAll()
        {
            AllowNext = false;
            AllowBack = false;
            AllowFinish = false;
        }

        /// <summary>
        /// Finish opens after the event is raised, whether or not any handler is attached.
        /// </summary>
        public ICommand ExportCommand => new DelegateCommand(() =>
        {
            Export?.Invoke(this, new EventArgs());
            AllowFinish = true;
        });

        public ICommand SaveCommand => new DelegateCommand(() =>
        {
            Save?.Invoke(this, new EventArgs());
            AllowFinish = true;
        });
    }
}
