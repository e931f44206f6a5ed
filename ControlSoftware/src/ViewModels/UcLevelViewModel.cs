/*
 * Drives a fill-level graphic for a sensor. It lays out fixed row heights, picks a logo by sensor
 * type, and moves LiquidHeight either with a 25 ms animation timer or straight to a low, high or
 * percentage position. The row sizes define two bands: a lower band from 0 to negativeOffset (Row4
 * + Row5), and a sensor band from negativeOffset to sensorHeight + negativeOffset. StartTimer
 * chooses which band to animate. SetLiquidLow, SetLiquidHigh and SetPercentageLiquidHeight stop
 * the animation and set a fixed value through the application dispatcher. The timer, the current
 * step and LiquidHeight are the state these methods share.
 */
using ControlSoftware.Properties;
using DevExpress.Mvvm;
using DevExpress.Xpf.Core;
using System;
using System.Drawing;
using System.Timers;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace ControlSoftware.ViewModels;


public class UcLevelViewModel : ViewModelBase
{
    #region Timer Members

    private Timer timer;
    private bool timerIsStarted = false;

    #endregion

    /// <summary>
    /// Top of the sensor band. With the default rows this is 244 + 53 = 297.
    /// </summary>
    private double liquidHigh
    {
        get
        {
            return this.sensorHeight + this.negativeOffset;
        }
    }

    /// <summary>
    /// Bottom of the sensor band, which is 53 with the default rows.
    /// </summary>
    private double liquidLow
    {
        get
        {
            return this.negativeOffset;
        }

    }

    /// <summary>
    /// Height of the sensor band, equal to sensorHeight (244 by default). SetPercentageLiquidHeight
    /// uses it to map a percentage onto the band.
    /// </summary>
    private double liquidHeight
    {
        get
        {
            return this.liquidHigh - this.liquidLow;
        }

    }

    private IDispatcherService DispatcherService { get { return this.GetService<IDispatcherService>(); } }

    public double LogoMaxWitdth
    {
        get { return GetValue<double>(); }
        set { SetValue(value); }
    }

    public int UcHeight
    {
        get { return GetValue<int>(); }
        private set { SetValue(value); }
    }

    public double Row0
    {
        get { return GetValue<double>(); }
        private set { SetValue(value); }
    }

    public double Row1
    {
        get { return GetValue<double>(); }
        private set { SetValue(value); }
    }

    public double Row4
    {
        get { return GetValue<double>(); }
        private set { SetValue(value); }
    }

    public double Row5
    {
        get { return GetValue<double>(); }
        private set { SetValue(value); }
    }

    public double LiquidHeight
    {
        get { return GetValue<double>(); }
        // Raises an explicit change notification in addition to the one from SetValue.
        internal set { SetValue(value); RaisePropertyChanged(nameof(LiquidHeight)); }
    }

    public double SensorLower
    {
        get { return GetValue<double>(); }
        set { SetValue(value); }
    }

    public double SensorUpper
    {
        get { return GetValue<double>(); }
        set { SetValue(value); }
    }

    public ImageSource Logo
    {
        get { return GetValue<ImageSource>(); }
        set { SetValue(value); }
    }

    public GALLANIX.Framework.Communication20.Protocol.ES2P.SensorType SensorType { get; private set; }

    public Visibility PercentageVisibility
    {
        get { return GetValue<Visibility>(); }
        internal set { SetValue(value); }
    }

    public string PercentageValue
    {
        get { return this.GetValue<string>(); }
        set { SetValue(value); }
    }

    public Thickness ImageMargin
    {
        get { return GetValue<Thickness>(); }
        set { SetValue(value); }
    }

    public Thickness ControlMargin
    {
        get { return GetValue<Thickness>(); }
        set { SetValue(value); }
    }

    /// <summary>
    /// LowerFill animates the band below the sensor, and UpperFill animates the sensor band itself.
    /// </summary>
    public enum Steps
    {
        LowerFill,
        UpperFill
    }

    private double sensorHeight;
    private double negativeOffset;
    private Steps steps;

    /// <summary>
    /// Releases the GDI bitmap handle made by Bitmap.GetHbitmap once WPF has copied it into a
    /// BitmapSource.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("gdi32.dll")]
    private static extern bool DeleteObject(IntPtr hObject);

    public UcLevelViewModel()
    {
        UcHeight = 350;
        Row0 = 50;
        Row1 = 3;
        Row4 = 3;
        Row5 = 50;
        ImageMargin = new Thickness(0);
        ControlMargin = new Thickness(0);

        // With the default rows, the sensor band is 350 - 50 - 3 - 3 - 50 = 244 and the offset
        // beneath it is 3 + 50 = 53.
        sensorHeight = UcHeight - Row0 - Row1 - Row4 - Row5;
        negativeOffset = (Row4 + Row5);
        LiquidHeight = 20;
        SensorLower = 0.0;
        SensorUpper = 0.0;


        // Once started, the timer fires every 25 ms on a thread-pool thread. It is created
        // disabled, so nothing animates until StartTimer is called.
        timer = new Timer(25)
        {
            AutoReset = true,
            Enabled = false
        };
        timer.Elapsed += (object? s, ElapsedEventArgs e) =>
            {
                try
                {
                    // UI thread update
                    Application.Current?.Dispatcher?.Invoke(() =>
                {
                    // LowerFill adds 1 per tick and wraps to 0 on reaching 53, a cycle of about 53
                    // ticks or 1.3 s. UpperFill adds 3 per tick from the current value and wraps
                    // back to 53 on reaching 297, about 82 ticks per pass through the band.
                    if (steps == Steps.LowerFill)
                    {
                        LiquidHeight += 1;
                        if (LiquidHeight >= negativeOffset)
                        {
                            LiquidHeight = 0;
                        }
                    }
                    else if (steps == Steps.UpperFill)
                    {
                        LiquidHeight += 3;
                        if (LiquidHeight >= sensorHeight + negativeOffset)
                        {
                            LiquidHeight = negativeOffset;
                        }
                    }

                    RaisePropertiesChanged(nameof(LiquidHeight));
                });
                }
                catch (Exception)
                {

                }
            };

        PercentageVisibility = Visibility.Collapsed;

        // default image
        SensorType = GALLANIX.Framework.Communication20.Protocol.ES2P.SensorType.CapFill25;
        // Uses the same logo as the CapFill25 case of the typed constructor, so an instance made
        // without a sensor type still has an image.
        Bitmap logo = Resources.CapFill25;
        LogoMaxWitdth = 200;

        // GetHbitmap creates a GDI handle that WPF copies into a BitmapSource; DeleteObject then
        // frees that handle.
        IntPtr hBitmap = logo.GetHbitmap();
        Logo = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        DeleteObject(hBitmap);
   

    }
    /// <summary>
    /// Runs the parameterless constructor first, then replaces the default logo and width, and for
    /// two types also the margins. Sensor types not listed here throw NotImplementedException.
    /// </summary>
    public UcLevelViewModel(GALLANIX.Framework.Communication20.Protocol.ES2P.SensorType sensorType) : this()
    {
        Bitmap? logo = null;
        switch (sensorType)
        {
            case GALLANIX.Framework.Communication20.Protocol.ES2P.SensorType.CapFill25:
                logo = Resources.CapFill25;
                LogoMaxWitdth = 200;
                break;
            case GALLANIX.Framework.Communication20.Protocol.ES2P.SensorType.CapFill96:
            case GALLANIX.Framework.Communication20.Protocol.ES2P.SensorType.Custom:
                logo = Resources.CapFill96;
                // For these types the logo's own pixel width becomes the maximum width instead of
                // 200.
                LogoMaxWitdth = logo.Width;
                break;
            case GALLANIX.Framework.Communication20.Protocol.ES2P.SensorType.QCRA:
                logo = Resources.QCRC;
                LogoMaxWitdth = 200;
                break;
            case GALLANIX.Framework.Communication20.Protocol.ES2P.SensorType.QCRX:
            case GALLANIX.Framework.Communication20.Protocol.ES2P.SensorType.LCRX:
                logo = Resources.QCRB_CoreTec_Gen2;
                // Only QCRX and LCRX change the margins; every other type keeps the zero margins
                // set by the parameterless constructor.
                this.ImageMargin = new Thickness(0, 0, -450, 0);
                this.ControlMargin = new Thickness(0, 0, 450, 0);
                LogoMaxWitdth = 200;
                break;
            default:
                throw new NotImplementedException();
        }

        SensorType = sensorType;
        IntPtr hBitmap = logo.GetHbitmap();
        this.Logo = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        DeleteObject(hBitmap);

    }
    
    /// <summary>
    /// Collapses the percentage label and stops any running animation, then sets the step before
    /// restarting, so the new band applies from the next tick. LiquidHeight keeps its current
    /// value. An UpperFill started below 53 therefore climbs through the lower band first.
    /// </summary>
    public void StartTimer(Steps steps)
    {
        this.PercentageVisibility = Visibility.Collapsed;

        StopTimer();
        this.steps = steps;
        timer.Start();
        timerIsStarted = true;
    }

    public void StopTimer()
    {
        timer.Stop();
        timerIsStarted = false;
    }

    /// <summary>
    /// Parks the liquid at the bottom of the sensor band (53 by default), not at zero.
    /// </summary>
    public void SetLiquidLow()
    {
        Application.Current?.Dispatcher?.Invoke(() =>
        {
            StopTimer();
            LiquidHeight = negativeOffset;
            this.PercentageVisibility = Visibility.Collapsed;
        });
    }

    /// <summary>
    /// Fills to the top of the sensor band (297 by default) and raises notifications for both
    /// changed properties.
    /// </summary>
    internal void SetLiquidHigh()
    {
        Application.Current?.Dispatcher?.Invoke(() =>
        {
            StopTimer();
            LiquidHeight = liquidHigh;
            this.PercentageVisibility = Visibility.Collapsed;

            this.RaisePropertiesChanged(nameof(LiquidHeight), nameof(PercentageVisibility));
        });
    }

    /// <summary>
    /// The value is clamped to the range 0 to 100 and mapped onto the sensor band. With the default
    /// rows, 50 gives 53 + 244 / 100 × 50 = 175.
    /// </summary>
    public void SetPercentageLiquidHeight(double value)
    {
        if (timerIsStarted)
        {
            timer.Stop();
        }

        Application.Current?.Dispatcher?.Invoke(() =>
        {
            if (value <0.0)
            {
                value = 0.0;
            }

            if (value >100.0)
            {
                value = 100.0;
            }

            LiquidHeight = this.liquidLow + liquidHeight/100 * value;

            // The label shows the clamped value in default number formatting, so an input of 150
            // shows "100%".
            PercentageValue = $"{value}%";
        });
    }
}
