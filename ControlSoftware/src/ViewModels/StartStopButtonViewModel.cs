/*
 * Keeps a started or stopped flag for a toggle button and exposes the label, glyph, checked,
 * enabled and visibility properties that a view binds to. Each run of StartStopCommand flips the
 * flag and awaits the Started or Stopped handlers. It then refreshes the label and glyph through
 * UpdateButtonState. The button starts disabled and collapsed, and setting
 * StartStopButtonIsEnabled also shows or hides it.
 */
using ControlSoftware.Properties;
using DevExpress.Mvvm;
using DevExpress.Xpf.Core;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

namespace ControlSoftware.ViewModels;

public class StartStopButtonViewModel : ViewModelBase
{
    private bool _isStarted = false;

    public ImageSource StartStopButtonGlyph
    {
        get { return GetValue<ImageSource>(); }
        set { SetValue(value); }
    }

    public string StartStopButtonContent
    {
        get { return GetValue<string>(); }
        set { SetValue(value); }
    }

    public bool StartStopButtonIsChecked
    {
        get { return GetValue<bool>(); }
        set { SetValue(value); }
    }

    public bool StartStopButtonIsEnabled
    {
        get { return GetValue<bool>(); }
        set 
        { 
            SetValue(value);
            // Enabled and visible move together: true gives Visible and false gives Collapsed.
            StartStopButtonVisibility = value == true ? Visibility.Visible : Visibility.Collapsed;
        }
    }

    public Visibility StartStopButtonVisibility
    {
        get { return GetValue<Visibility>(); }
        set { SetValue(value); }
    }

    public AsyncCommand StartStopCommand { get; }

    /// <summary>
    /// The handlers return Task so that ToggleAsync can await them before it changes the label and
    /// glyph.
    /// </summary>
    public event Func<Task>? Started;
    public event Func<Task>? Stopped;

    public StartStopButtonViewModel()
    {
        // Set the control defaults
        this.StartStopButtonIsEnabled = false;
        this.StartStopButtonVisibility = Visibility.Collapsed;
        this.StartStopCommand = new AsyncCommand(ToggleAsync);

        UpdateButtonState();
    }

    /// <summary>
    /// The flag flips before the handlers run. The label updates only after the awaited handler
    /// finishes, and if that handler throws, UpdateButtonState is skipped.
    /// </summary>
    private async Task ToggleAsync()
    {
        if (_isStarted)
        {
            _isStarted = false; // mark as stopped

            if (Stopped is not null) // run the Stopped handlers
            {
                // Invoking a multicast Func<Task> runs every subscriber, but only the Task
                // returned by the last subscriber is awaited.
                await Stopped();
            }
        }
        else
        {
            _isStarted = true; // mark as started

            if (Started is not null) // run the Started handlers
            {
                await Started();
            }
        }

        UpdateButtonState();
    }

    /// <summary>
    /// In the started state the button shows the stop label with a pause glyph. In the stopped
    /// state it shows the start label with a next-page glyph. Both glyphs are SVG images loaded
    /// from the DevExpress image assembly through pack URIs.
    /// </summary>
    private void UpdateButtonState()
    {
        if (_isStarted)
        {
            this.StartStopButtonContent = I18N.SensorVmBtnStop;
            this.StartStopButtonGlyph = new SvgImageSourceExtension()
            {
                Uri = new Uri("pack://application:,,,/DevExpress.Images.v25.2;component/SvgImages/Arrows/Pause.svg")
            }.ProvideValue(null) as ImageSource;
        }
        else
        {
            this.StartStopButtonContent = I18N.SensorVmBtnStart;
            this.StartStopButtonGlyph = new SvgImageSourceExtension()
            {
                Uri = new Uri("pack://application:,,,/DevExpress.Images.v25.2;component/SvgImages/Outlook Inspired/Icon_PageNext.svg")
            }.ProvideValue(null) as ImageSource;
        }
    }
}
