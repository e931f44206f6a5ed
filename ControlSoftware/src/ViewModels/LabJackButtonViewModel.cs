/*
 * Drives the toggle button for the LabJack connection. Each run of the command switches between
 * started and stopped and awaits the subscribed Started or Stopped handler. Caption and icon are
 * then updated. The handlers are Func<Task> events so that the command can wait for them.
 */
using System.Windows.Controls;
using System;
using System.Windows;
using System.Windows.Media;
using DevExpress.Xpf.Core;
using DevExpress.Mvvm;
using ControlSoftware.Properties;
using LabJack;
using ControlSoftware.Helper;
using System.Threading.Tasks;

namespace ControlSoftware.ViewModels
{
    public class LabJackButtonViewModel : ViewModelBase
    {
        public ImageSource ButtonGlyph
        {
            get => GetValue<ImageSource>();
            set => SetValue(value);
        }

        public string ButtonContent
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public bool ButtonIsChecked
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public bool ButtonIsEnabled
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public Visibility ButtonVisibility
        {
            get => GetValue<Visibility>();
            set => SetValue(value);
        }

        public AsyncCommand StartStopCommand { get; }

        /// <summary>
        /// Remembers which state the button shows. Only ToggleAsync changes it.
        /// </summary>
        bool _isStarted;
        public event Func<Task>? Started;
        public event Func<Task>? Stopped;

        public LabJackButtonViewModel()
        {
            ButtonIsEnabled = true;
            ButtonVisibility = Visibility.Visible;

            StartStopCommand = new AsyncCommand(ToggleAsync);

            // The state starts out as not started, so the button first shows the connect caption
            // and icon.
            UpdateButtonState();
        }

        /// <summary>
        /// When stopping, the flag is cleared before Stopped is awaited. When starting, it is set
        /// only after Started completes. An exception from a handler skips UpdateButtonState, so
        /// the caption keeps its old text. With several subscribers, invoking a Func&lt;Task&gt;
        /// event returns only the last handler's task, so only that task is awaited.
        /// </summary>
        async Task ToggleAsync()
        {
            if (_isStarted)
            {
                _isStarted = false;
                if (Stopped != null)
                    await Stopped();
            }
            else
            {
                if (Started != null)
                    await Started();
                _isStarted = true;
            }

            UpdateButtonState();
        }

        /// <summary>
        /// ProvideValue(null) resolves the DevExpress SVG pack URI outside XAML. The "as" cast
        /// leaves the glyph null if the result is not an ImageSource.
        /// </summary>
        void UpdateButtonState()
        {
            if (_isStarted)
            {
                ButtonContent = "LabJack disconnect...";
                ButtonGlyph = new SvgImageSourceExtension
                {
                    Uri = new Uri("pack://application:,,,/DevExpress.Images.v25.2;component/SvgImages/Arrows/Pause.svg")
                }.ProvideValue(null) as ImageSource;
            }
            else
            {
                ButtonContent = "LabJack connect...";
                ButtonGlyph = new SvgImageSourceExtension
                {
                    Uri = new Uri("pack://application:,,,/DevExpress.Images.v25.2;component/SvgImages/Outlook Inspired/Icon_PageNext.svg")
                }.ProvideValue(null) as ImageSource;
            }
        }
    }
}
