/*
 * Defines the pages of a one-point calibration wizard and the selector that gives each page its
 * style. OnePointPageViewModel holds the title, information text, page type and calibration type,
 * plus the AllowNext, AllowBack and AllowFinish flags that navigation binds to. Each page
 * implements Next, Back and DisableAll. In Next, the start, setup and finish pages clear their
 * flags and set them again after 500 ms through the application dispatcher. The setup page picks
 * visible and editable fields from the calibration type and developer mode, the calibration page
 * raises StartCalibration and collects step messages until CalFin is called, and the finish page
 * raises Export.
 */
using ControlSoftware.Models.LCPB;
using ControlSoftware.Properties;
using DevExpress.Mvvm;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace ControlSoftware.ViewModels.LCPB
{
    public class OnePointPageStyleSelector : StyleSelector
    {
        public Style StartStyle { get; set; }
        public Style SetupStyle { get; set; }
        public Style CalStyle { get; set; }
        public Style CalFinStyle { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            // Items that are not wizard pages get no style.
            if (!(item is OnePointPageViewModel))
                return null;

            var model = item as OnePointPageViewModel;

            if (model != null)
            {
                switch (model.Type)
                {
                    // Each page type maps to its own style property; a style left unset returns
                    // null.
                    case OnePointPageType.Start:
                        return StartStyle;
                    case OnePointPageType.Setup:
                        return SetupStyle;
                    case OnePointPageType.Cal:
                        return CalStyle;
                    case OnePointPageType.CalFin:
                        return CalFinStyle;
                    default:
                        break;
                }
            }

            // Reached only for a page type not listed above, which falls back to StyleSelector's
            // default.
            return base.SelectStyle(item, container);
        }
    }

    /// <summary>
    /// Base for every wizard page: title, information, type and calibration type are fixed at
    /// construction, while the three Allow flags are bindable and change through Next, Back,
    /// DisableAll and page-specific methods.
    /// </summary>
    public abstract class OnePointPageViewModel : ViewModelBase
    {
        public CalibrationType CalibrationType { get; private set; }
        public OnePointPageType Type { get; private set; }
        public string Title { get; private set; }
        public string Information { get; private set; }

        public bool AllowNext { get => GetValue<bool>(); set => SetValue(value); }
        public bool AllowBack { get => GetValue<bool>(); set => SetValue(value); }
        public bool AllowFinish { get => GetValue<bool>(); set => SetValue(value); }

        public OnePointPageViewModel(string title, string info, OnePointPageType type, CalibrationType calibrationType)
        {
            Title = title;
            Information = info;
            Type = type;
            CalibrationType = calibrationType;
        }

        public abstract void Next();
        public abstract void Back();
        public abstract void DisableAll();
    }

    public class OnePointStartModel : OnePointPageViewModel
    {
        public OnePointStartModel(CalibrationType calibrationType) :
            base("Start", I18N.LCPBOnePointCalibrationWizardViewModelStep1, OnePointPageType.Start, calibrationType)
        {
        }

        /// <summary>
        /// Clears Next and Finish first; Next then turns only AllowNext back on after its delay, so
        /// Finish stays off on the start page.
        /// </summary>
        public override void Back()
        {
            AllowNext = false;
            AllowFinish = false;

            Next();
        }

        /// <summary>
        /// Turns all three flags off at once; a delayed re-enable already started by Next can still
        /// switch AllowNext back on afterwards.
        /// </summary>
        public override void DisableAll()
        {
            AllowNext = false;
            AllowBack = false;
            AllowFinish = false;
        }

        public override void Next()
        {
            AllowNext = false;

            // The delay runs off the UI thread and the flag is set back through the dispatcher; if
            // no Application exists, AllowNext stays false.
            Task.Run(async () =>
            {
                await Task.Delay(500);

                Application.Current?.Dispatcher?.Invoke(() =>
                {
                    AllowNext = true;
                    RaisePropertiesChanged(nameof(AllowNext));
                });
            });
        }
    }

    public class OnePointSetupModel : OnePointPageViewModel
    {
        // =================================================================================================================
        private int sensorNo;

        /// <summary>
        /// CalibrationConstants is set only by the constructor; LCPB_CalibrationModel is the
        /// editable model that the reset and edit commands read and replace.
        /// </summary>
        public LCPB_CalibrationConstants CalibrationConstants { get; private set; }
        public LCPB_CalibrationModel LCPB_CalibrationModel { get; set; }

        public string LCPBOnePointCalibrationWizardViewModelStep2Hint { get => GetValue<string>(); set => SetValue(value); }

        public Visibility Step2HintVisibility { get => GetValue<Visibility>(); set => SetValue(value); }
        public Visibility Step2SeparatorVisibility { get => GetValue<Visibility>(); set => SetValue(value); }
        public Visibility RepetitionsVisibility { get => GetValue<Visibility>(); set => SetValue(value); }
        public Visibility DelayVisibility { get => GetValue<Visibility>(); set => SetValue(value); }

        public Visibility Temp2Visibility { get => GetValue<Visibility>(); set => SetValue(value); }
        public bool Temp2IsReadonly { get => GetValue<bool>(); set => SetValue(value); }
        public Visibility Temp4Visibility { get => GetValue<Visibility>(); set => SetValue(value); }
        public bool Temp4IsReadonly { get => GetValue<bool>(); set => SetValue(value); }
        
        public Visibility TargetValueCT2Visibility { get => GetValue<Visibility>(); set => SetValue(value); }
        public string TargetValueCT2Label { get; private set; }
        public Visibility TargetValueCT4Visibility { get => GetValue<Visibility>(); set => SetValue(value); }
        public string TargetValueCT4Label { get; private set; }

        public Visibility Gain2Visibility { get => GetValue<Visibility>(); set => SetValue(value); }
        public Visibility Offset2Visibility { get => GetValue<Visibility>(); set => SetValue(value); }
        public Visibility Gain4Visibility { get => GetValue<Visibility>(); set => SetValue(value); }
        public Visibility Offset4Visibility { get => GetValue<Visibility>(); set => SetValue(value); }

        /// <summary>
        /// Lets the owner supply the values used by ResetValuesCommand; with several handlers, only
        /// the last handler's result is used.
        /// </summary>
        public event Func<object, LCPB_CalibrationModel> ResetValues;

        // =================================================================================================================
        public OnePointSetupModel(int sensorNo, CalibrationType calibrationType, LCPB_CalibrationConstants calibrationConstants) :
            base("Setup", I18N.LCPBOnePointCalibrationWizardViewModelStep2, OnePointPageType.Setup, calibrationType)
        {
            this.sensorNo = sensorNo;
            // The hint shows both target values taken from the constants.
            LCPBOnePointCalibrationWizardViewModelStep2Hint = string.Format(I18N.LCPBOnePointCalibrationWizardViewModelStep2Hint, calibrationConstants.TargetValueCT2, calibrationConstants.TargetValueCT4);
            TargetValueCT2Label = calibrationConstants.TargetValueCT2Name;
            TargetValueCT4Label = calibrationConstants.TargetValueCT4Name;

            // Only factory calibration lets the temperature fields be edited.
            if (calibrationType == CalibrationType.Factory)
            {
                Temp2IsReadonly = false;
                Temp4IsReadonly = false;
            }
            else
            {
                Temp2IsReadonly = true;
                Temp4IsReadonly = true;
            }

            // Developer mode shows every field; otherwise only the two target values stay visible.
            if (AppMode.IsDevMode)
            {
                Step2HintVisibility = Visibility.Visible;
                Step2SeparatorVisibility = Visibility.Visible;
                RepetitionsVisibility = Visibility.Visible;
                DelayVisibility = Visibility.Visible;

                TargetValueCT2Visibility = Visibility.Visible;
                TargetValueCT4Visibility = Visibility.Visible;
                Temp2Visibility = Visibility.Visible;
                Temp4Visibility = Visibility.Visible;
                Gain2Visibility = Visibility.Visible;
                Gain4Visibility = Visibility.Visible;
                Offset2Visibility = Visibility.Visible;
                Offset4Visibility = Visibility.Visible;
            }
            else
            {
                Step2HintVisibility = Visibility.Collapsed;
                Step2SeparatorVisibility = Visibility.Collapsed;
                RepetitionsVisibility = Visibility.Collapsed;
                DelayVisibility = Visibility.Collapsed;

                TargetValueCT2Visibility = Visibility.Visible;
                TargetValueCT4Visibility = Visibility.Visible;
                Temp2Visibility = Visibility.Collapsed;
                Temp4Visibility = Visibility.Collapsed;
                Gain2Visibility = Visibility.Collapsed;
                Gain4Visibility = Visibility.Collapsed;
                Offset2Visibility = Visibility.Collapsed;
                Offset4Visibility = Visibility.Collapsed;
            }

            // Properties set through SetValue already notify on their own; this call also covers
            // the two labels, which are plain properties.
            RaisePropertiesChanged(nameof(Step2HintVisibility), 
                                   nameof(Step2SeparatorVisibility), 
                                   nameof(RepetitionsVisibility), 
                                   nameof(DelayVisibility),
                                   nameof(TargetValueCT2Visibility), 
                                   nameof(TargetValueCT4Visibility),
                                   nameof(TargetValueCT2Label),
                                   nameof(TargetValueCT4Label),
                                   nameof(Temp2Visibility),
                                   nameof(Temp4Visibility),
                                   nameof(Temp2IsReadonly),
                                   nameof(Temp4IsReadonly),
                                   nameof(Gain2Visibility),
                                   nameof(Gain4Visibility),
                                   nameof(Offset2Visibility),
                                   nameof(Offset4Visibility),
                                   nameof(CalibrationConstants), 
                                   nameof(LCPBOnePointCalibrationWizardViewModelStep2Hint));

            CalibrationConstants = calibrationConstants;
        }

        /// <summary>
        /// Going back to this page runs the same timed re-enable as Next.
        /// </summary>
        public override void Back()
        {
            Next();
        }

        public override void DisableAll()
        {
            AllowNext = false;
            AllowBack = false;
            AllowFinish = false;
        }

        public override void Next()
        {
            // Both directions are blocked for 500 ms and then turned on together.
            AllowBack = false;
            AllowNext = false;

            Task.Run(async () =>
            {
                await Task.Delay(500);

                Application.Current?.Dispatcher?.Invoke(() =>
                {
                    AllowBack = true;
                    AllowNext = true;
                    RaisePropertiesChanged(nameof(AllowBack), nameof(AllowNext));
                });
            });
        }

        public System.Windows.Input.ICommand ResetValuesCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // The owner's ResetValues result is used first; with no handler or a null
                    // result, defaults are built from CalibrationConstants.
                    LCPB_CalibrationModel = ResetValues?.Invoke(this) ?? LCPB_CalibrationModel.CreateDefault(CalibrationConstants);

                    RaisePropertiesChanged(nameof(LCPB_CalibrationModel));
                });
            }
        }

        public System.Windows.Input.ICommand EditValueChanged
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // Each edit stores the current model under this sensor number and calibration
                    // type, so the edited values are kept outside this page.
                    LCPBCalibrationValueTempStore.AddOrUpdate(sensorNo, CalibrationType, LCPB_CalibrationModel);
                });
            }
        }
    }

    public class OnePointCalModel : OnePointPageViewModel
    {
        // =================================================================================================================
        // Binding fields
        public string LCPBOnePointCalibrationWizardViewModelStep3Hint { get => GetValue<string>(); set => SetValue(value); }

        public Visibility Step3HintVisibility { get => GetValue<Visibility>(); set => SetValue(value); }

        public string CalSteps { get => GetValue<string>(); set => SetValue(value); }
        public bool CalStepsChanged { get => GetValue<bool>(); set => SetValue(value); }

        // =================================================================================================================
        public OnePointCalModel(CalibrationType calibrationType, LCPB_CalibrationConstants calibrationConstants) :
            base("Custom Calibration", I18N.LCPBOnePointCalibrationWizardViewModelStep3, OnePointPageType.Cal, calibrationType)
        {
            LCPBOnePointCalibrationWizardViewModelStep3Hint = string.Format(I18N.LCPBOnePointCalibrationWizardViewModelStep2Hint, calibrationConstants.TargetValueCT2, calibrationConstants.TargetValueCT4);
            Step3HintVisibility = AppMode.IsDevMode ? Visibility.Collapsed : Visibility.Collapsed;
            RaisePropertiesChanged(nameof(Step3HintVisibility), nameof(LCPBOnePointCalibrationWizardViewModelStep3Hint));
        }

        public override void Back()
        {
            Next();
        }

        public override void DisableAll()
        {
            AllowNext = false;
            AllowBack = false;
            AllowFinish = false;
        }

        /// <summary>
        /// Back is allowed at once, Next stays off until CalFin, and the step log is cleared so
        /// each pass starts empty.
        /// </summary>
        public override void Next()
        {
            AllowBack = true;
            AllowNext = false;
            RaisePropertiesChanged(nameof(AllowBack), nameof(AllowNext));

            ResetCalSteps();
        }

        internal void WriteCalSteps(string msg)
        {
            // Messages are appended as given with no separator, so callers supply their own line
            // breaks.
            CalSteps += msg;
            CalStepsChanged = true;
            RaisePropertiesChanged(nameof(CalSteps), nameof(CalStepsChanged));
        }

        internal void ResetCalSteps()
        {
            // Clears only the text; CalStepsChanged keeps its value.
            CalSteps = string.Empty;
            RaisePropertiesChanged(nameof(CalSteps));
        }

        public event EventHandler StartCalibration;

        public System.Windows.Input.ICommand StartCalibrationCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // The page itself runs no calibration; it only raises StartCalibration for its
                    // subscribers.
                    StartCalibration?.Invoke(this, new EventArgs());
                });
            }
        }

        /// <summary>
        /// Opens both directions once the calibration has finished; AllowFinish is left unchanged.
        /// </summary>
        public void CalFin()
        {
            AllowNext = true;
            AllowBack = true;
            RaisePropertiesChanged(nameof(AllowNext), nameof(AllowBack));
        }
    }

    public class OnePointCalFinModel : OnePointPageViewModel
    {
        public UcSensorDataViewModel SensorData { get => GetProperty(() => SensorData); set => SetProperty(() => SensorData, value); }
        public string CalibrationResult { get => GetValue<string>(); set => SetValue(value); }
        public event EventHandler Export;

        public OnePointCalFinModel(CalibrationType calibrationType) :
            base("Finished!", I18N.LCPBOnePointCalibrationWizardViewModelStep3, OnePointPageType.CalFin, calibrationType)
        {
        }

        public override void Back()
        {
            Next();
        }

        public override void DisableAll()
        {
            AllowNext = false;
            AllowBack = false;
            AllowFinish = false;
        }

        public override void Next()
        {
            // Back is allowed at once; Next and Finish come on after 500 ms, provided an
            // Application is present.
            AllowBack = true;
            AllowNext = false;
            AllowFinish = false;

            Task.Run(async () =>
            {
                await Task.Delay(500);

                Application.Current?.Dispatcher?.Invoke(() =>
                {
                    AllowNext = true;
                    AllowFinish = true;
                    RaisePropertiesChanged(nameof(AllowBack), nameof(AllowNext), nameof(AllowFinish));
                });
            });
        }

        public System.Windows.Input.ICommand ExportCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // AllowFinish is set after the Export handlers return, so it is on even if the
                    // delayed re-enable from Next has not run yet.
                    Export?.Invoke(this, new EventArgs());

                    AllowFinish = true;
                });
            }
        }
    }
}
