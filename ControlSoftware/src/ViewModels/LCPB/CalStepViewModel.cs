/*
 * Wizard page for one calibration point, lower or upper, chosen by the Type given to the base
 * constructor. Type sets the button text, decides whether the measurement-mode choice is shown,
 * and decides which request event GetValuesCommand raises with the current MeasurementMode. The
 * page does not measure anything itself. Subscribers report the outcome through SetCalStateOk,
 * which opens Next, or SetCalStateError, which leaves only Back and disables the mode choice and
 * value button. Next and Back rebuild the level display for the given sensor type, showing low
 * liquid on the lower page and high liquid on the upper page, and lock Next again until a new
 * result is reported.
 */
using System;
using System.Windows;
using System.Windows.Input;
using ControlSoftware.Models.Helper;
using DevExpress.Mvvm;
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using ControlSoftware.Properties;

namespace ControlSoftware.ViewModels.LCPB
{
    public class CalStepViewModel : TwoPointPageViewModel
    {
        #region Events

        /// <summary>
        /// Subscribers get the new mode; raised through OnMeasurementModeChanged.
        /// </summary>
        public event MeasurementModeChangedEventHandler MeasurementModeChanged;
        public delegate void MeasurementModeChangedEventHandler(MeasurementMode measurementMode);
        protected virtual void OnMeasurementModeChanged(MeasurementMode measurementMode)
        {
            MeasurementModeChanged?.Invoke(measurementMode);
        }

        /// <summary>
        /// Raised by GetCalValues on a LowerCal page, with the selected MeasurementMode.
        /// </summary>
        public event GetLowerValuesEventHandler GetLowerValues;
        public delegate void GetLowerValuesEventHandler(MeasurementMode measurementMode);

        /// <summary>
        /// Raised by GetCalValues on an UpperCal page, with the selected MeasurementMode.
        /// </summary>
        public event GetUpperValuesEventHandler GetUpperValues;
        public delegate void GetUpperValuesEventHandler(MeasurementMode measurementMode);

        #endregion

        #region Properties

        public string CalBtnText
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public Visibility MeasurementModeCboVisibility
        {
            get => GetValue<Visibility>();
            set => SetValue(value);
        }

        public bool MeasurementModeIsEnabled
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public bool GetValuesIsEnabled
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        /// <summary>
        /// Starts as capaTEC2 and is the value passed with GetLowerValues and GetUpperValues.
        /// </summary>
        public MeasurementMode MeasurementMode
        {
            get => GetValue<MeasurementMode>();
            set => SetValue(value);
        }

        /// <summary>
        /// Static, so every page offers the same set of modes.
        /// </summary>
        public static MeasurementMode[] MeasurementModes => MeasurementModeModel.MeasurementModeCollection_LCRX;


        #endregion

        // ctor
        public CalStepViewModel(string title, string info, TwoPointPageTypes type, UcLevelViewModel ucLevelViewModel) :
            base(title, info, type, ucLevelViewModel)
        {
            // Next stays locked until SetCalStateOk reports a result.
            AllowNext = false;
            AllowBack = true;
            AllowFinish = false;

            MeasurementModeIsEnabled = true;
            GetValuesIsEnabled = true;

            MeasurementMode = MeasurementMode.capaTEC2;

            RaisePropertiesChanged(nameof(MeasurementModeIsEnabled), nameof(MeasurementMode), nameof(GetValuesIsEnabled));

            SetViewData();
        }

        /// <summary>
        /// Only the lower page shows the mode choice. A Type other than LowerCal or UpperCal leaves
        /// both values unchanged, but the notification is still raised.
        /// </summary>
        private void SetViewData()
        {
            if (Type == TwoPointPageTypes.LowerCal)
            {
                MeasurementModeCboVisibility = Visibility.Visible;
                CalBtnText = I18N.LCPBPwmCalibrationWizardViewBtnLower;
            }

            if (Type == TwoPointPageTypes.UpperCal)
            {
                MeasurementModeCboVisibility = Visibility.Collapsed;
                CalBtnText = I18N.LCPBPwmCalibrationWizardViewBtnUpper;
            }

            RaisePropertiesChanged(nameof(CalBtnText), nameof(MeasurementModeCboVisibility));
        }

        /// <summary>
        /// For a Type other than LowerCal or UpperCal, no event is raised.
        /// </summary>
        private void GetCalValues()
        {
            if (Type == TwoPointPageTypes.LowerCal)
            {
                GetLowerValues?.Invoke(MeasurementMode);
            }

            if (Type == TwoPointPageTypes.UpperCal)
            {
                GetUpperValues?.Invoke(MeasurementMode);
            }
        }

        /// <summary>
        /// Re-entering the page discards the earlier result state: Next is locked, the value button
        /// is enabled again, and a fresh level view is built for the sensor type.
        /// </summary>
        public override void Next(SensorType sensorType)
        {
            AllowNext = false;
            SetViewData();

            GetValuesIsEnabled = true;

            // A new instance replaces the one passed to the constructor, so the level display
            // follows the current sensor type.
            LevelViewModel = new UcLevelViewModel(sensorType);

            if (Type == TwoPointPageTypes.LowerCal)
            {
                LevelViewModel.SetLiquidLow();
            }

            if (Type == TwoPointPageTypes.UpperCal)
            {
                LevelViewModel.SetLiquidHigh();
            }
            RaisePropertiesChanged(nameof(LevelViewModel), nameof(MeasurementModeIsEnabled));
        }

        /// <summary>
        /// Resets the navigation flags, then runs the same setup as Next.
        /// </summary>
        public override void Back(SensorType sensorType)
        {
            AllowNext = false;
            AllowBack = true;
            AllowFinish = false;

            Next(sensorType);
        }



        /// <summary>
        /// Runs GetCalValues, which only raises an event; the result comes back through
        /// SetCalStateOk or SetCalStateError.
        /// </summary>
        public ICommand GetValuesCommand => new DelegateCommand(GetCalValues);

        /// <summary>
        /// Called after a successful measurement. It opens Next and keeps the mode choice and value
        /// button usable, so the user can measure again.
        /// </summary>
        public void SetCalStateOk()
        {
            AllowNext = true;
            AllowBack = true;
            AllowFinish = false;

            MeasurementModeIsEnabled = true;
            GetValuesIsEnabled = true;

            RaisePropertiesChanged(nameof(AllowNext), nameof(AllowBack), nameof(AllowFinish), nameof(GetValuesIsEnabled));
        }

        /// <summary>
        /// After a failed measurement only Back remains, and the mode choice and value button stay
        /// disabled until the page is re-entered.
        /// </summary>
        public void SetCalStateError()
        {
            AllowNext = false;
            AllowBack = true;
            AllowFinish = false;

            MeasurementModeIsEnabled = false;
            GetValuesIsEnabled = false;

            RaisePropertiesChanged(nameof(AllowNext), nameof(AllowBack), nameof(AllowFinish), nameof(GetValuesIsEnabled));
        }

        /// <summary>
        /// Locks navigation and all inputs on the page.
        /// </summary>
        public override void DisableAll()
        {
            AllowNext = false;
            AllowBack = false;
            AllowFinish = false;

            MeasurementModeIsEnabled = false;
            GetValuesIsEnabled = false;

            RaisePropertiesChanged(nameof(AllowNext), nameof(AllowBack), nameof(AllowFinish), nameof(MeasurementModeIsEnabled), nameof(GetValuesIsEnabled));
        }

    }
}
