/*
 * Holds the page view models of the two-point calibration wizard and the selectors that pick each
 * page's template and style. Both selectors map the five page types onto three looks: the two
 * timer pages share one, the two calibration pages share another, and the final page has its own.
 * The abstract page holds the title, text, type, navigation flags and a shared level model, and
 * subclasses decide what Next, Back and DisableAll do. LevelTimerModel starts a fill timer when a
 * page is entered and unlocks Next half a second later.
 */
using ControlSoftware.Helper;
using ControlSoftware.Models.Helper;
using ControlSoftware.Models.LCPB;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using System.Windows;
using System.Windows.Controls;

namespace ControlSoftware.ViewModels.LCPB
{
    public class TwoPointPageTemplateSelector : DataTemplateSelector
    {
        public DataTemplate LevelTimerTemplate { get; set; }
        public DataTemplate CalTemplate { get; set; }
        public DataTemplate CalFinTemplate { get; set; }

        /// <summary>
        /// Returns null for anything that is not a page. A page whose type is outside the five
        /// listed cases falls through to the base selector.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {

            if (item is not TwoPointPageViewModel)
            {
                return null;
            }

            var page = item as TwoPointPageViewModel;
            if (page != null)
            {
                switch (page.Type)
                {
                    case TwoPointPageTypes.LevelTimer1:
                        return LevelTimerTemplate;
                    case TwoPointPageTypes.LowerCal:
                        return CalTemplate;
                    case TwoPointPageTypes.LevelTimer2:
                        return LevelTimerTemplate;
                    case TwoPointPageTypes.UpperCal:
                        return CalTemplate;
                    case TwoPointPageTypes.CalFin:
                        return CalFinTemplate;
                }
            }

            return base.SelectTemplate(item, container);
        }
    }

    public class TwoPointPageStyleSelector : StyleSelector
    {
        public Style LevelTimerStyle { get; set; }
        public Style CalStyle { get; set; }
        public Style CalFinStyle { get; set; }

        /// <summary>
        /// Same type-to-look mapping as the template selector, applied to styles.
        /// </summary>
        public override Style SelectStyle(object item, DependencyObject container)
        {

            if (item is not TwoPointPageViewModel)
            {
                return null;
            }

            var page = item as TwoPointPageViewModel;
            if (page != null)
            {
                switch (page.Type)
                {
                    case TwoPointPageTypes.LevelTimer1:
                        return LevelTimerStyle;
                    case TwoPointPageTypes.LowerCal:
                        return CalStyle;
                    case TwoPointPageTypes.LevelTimer2:
                        return LevelTimerStyle;
                    case TwoPointPageTypes.UpperCal:
                        return CalStyle;
                    case TwoPointPageTypes.CalFin:
                        return CalFinStyle;
                } 
            }

            return base.SelectStyle(item, container);
        }
    }

    /// <summary>
    /// Type, Title and Information are fixed at construction. The three Allow flags go through
    /// GetValue/SetValue, so bindings are notified when they change.
    /// </summary>
    public abstract class TwoPointPageViewModel : ViewModelBase
    {
        #region Properties

        public TwoPointPageTypes Type { get; private set; }

        public string Title { get; private set; }

        public string Information { get; private set; }

        public bool AllowNext
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public bool AllowBack
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public bool AllowFinish
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public UcLevelViewModel LevelViewModel
        {
            get => GetValue<UcLevelViewModel>();
            set => SetValue(value);
        }

        #endregion
        #region Constructors

        public TwoPointPageViewModel(string title, string info, TwoPointPageTypes type, UcLevelViewModel ucLevelViewModel)
        {
            this.Title = title;
            this.Information = info;
            this.Type = type;
            this.LevelViewModel = ucLevelViewModel;
        }

        #endregion

        /// <summary>
        /// Writes both values into the level model, which is the same instance on every page of the
        /// wizard. The change is announced as a change of LevelViewModel itself.
        /// </summary>
        public void SetLevelData(double lower, double upper)
        {
            LevelViewModel.SensorLower = lower;
            LevelViewModel.SensorUpper = upper;
            RaisePropertiesChanged(nameof(LevelViewModel));
        }

        /// <summary>
        /// Called on the page being entered, not the page being left.
        /// </summary>
        public abstract void Next(SensorType sensorType);

        public abstract void Back(SensorType sensorType);

        public abstract void DisableAll();
    }

    public class LevelTimerModel : TwoPointPageViewModel
    {

        #region Constructors

        /// <summary>
        /// Starts with all three navigation flags off; entering the page through Next turns
        /// AllowNext on later.
        /// </summary>
        public LevelTimerModel(string title, string info, TwoPointPageTypes type, UcLevelViewModel ucLevelViewModel) : base(title, info, type, ucLevelViewModel)
        {
            AllowNext = false;
            AllowBack = false;
            AllowFinish = false;
        }

        #endregion

        /// <summary>
        /// Starts the fill timer that matches the page type. After 500 ms it sets AllowNext, so the
        /// user cannot move on during the first half second. AllowBack is not changed here.
        /// </summary>
        public override void Next(SensorType sensorType)
        {
            AllowNext = false;

            if (this.Type == TwoPointPageTypes.LevelTimer1)
            {
                LevelViewModel.StartTimer(UcLevelViewModel.Steps.LowerFill);
            }

            if (this.Type == TwoPointPageTypes.LevelTimer2)
            {
                LevelViewModel.StartTimer(UcLevelViewModel.Steps.UpperFill);
            }

            Task.Run(async () =>
            {
                await Task.Delay(500);
                // The flag is set through the application dispatcher because the delay continues
                // on a pool thread. If Application.Current is null, the null-conditional calls
                // skip the update and AllowNext stays false.
                Application.Current?.Dispatcher?.Invoke(() =>
                {
                    AllowNext = true;
                    RaisePropertiesChanged(nameof(AllowNext));
                });
            });
        }

        /// <summary>
        /// Clears Next and Finish, sets Back for the page type, then re-enters the page through
        /// Next. This restarts its timer and the 500 ms delay before Next is allowed again.
        /// </summary>
        public override void Back(SensorType sensorType)
        {
            AllowNext = false;
            AllowFinish = false;

            if (this.Type == TwoPointPageTypes.LevelTimer1)
            {
                AllowBack = false;
            }

            // Allow back for second LevelTimer to go back to CalStep 1
            if (this.Type == TwoPointPageTypes.LevelTimer2)
            {
                AllowBack = true;
            }

            this.Next(sensorType);
        }

        /// <summary>
        /// Called on connection loss. It only clears the flags and leaves any running timer alone.
        /// </summary>
        public override void DisableAll()
        {
            AllowNext = false;
            AllowBack = false;
            AllowFinish = false;
        }
    }
}
