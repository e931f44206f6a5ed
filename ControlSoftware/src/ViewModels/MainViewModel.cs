/*
 * Builds and drives the application's hamburger menu. The constructor fills MenuItems with fixed
 * buttons, and sensor buttons are added and removed at runtime as sensors are connected by
 * auto-detection, through a manual connect dialog, or reopened from protocol logs. Each sensor
 * button carries its sensor view model in CommandParameter, which is how removal, highlighting and
 * the measurement check find that button again. The fields anyMeasurementStarted and sensorNo,
 * together with the button Name constants, control when the add buttons are enabled and how new
 * sensors are numbered. A silent update check runs once when the view loads, and the same check
 * can be started from the menu with user feedback.
 */
using ControlSoftware.Helper;
using ControlSoftware.Helper.Settings;
using ControlSoftware.Models.Helper;
using ControlSoftware.Models.LCPB;
using ControlSoftware.Models.Sensor;
using ControlSoftware.Models.XCRX;
using ControlSoftware.Properties;
using ControlSoftware.Properties.Helpers;
using ControlSoftware.ViewModels.Interfaces;
using ControlSoftware.ViewModels.LCPB;
using ControlSoftware.ViewModels.XCRX;
using DevExpress.Mvvm;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.WindowsUI;
using DevExpress.Xpf.WindowsUI.Navigation;
using GALLANIX.Framework.Communication20;
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace ControlSoftware.ViewModels
{
    public class MainViewModel : DevExpress.Mvvm.ViewModelBase
    {
        #region Service
        /// <summary>
        /// Each service property calls GetService on every access instead of caching it, so it
        /// resolves whatever service is registered for the view at that moment.
        /// </summary>
        private DevExpress.Mvvm.INavigationService NavigationService => GetService<DevExpress.Mvvm.INavigationService>();
        private DevExpress.Mvvm.IDispatcherService DispatcherService => GetService<DevExpress.Mvvm.IDispatcherService>();
        private DevExpress.Mvvm.IMessageBoxService MessageBoxService => GetService<DevExpress.Mvvm.IMessageBoxService>();
        private DevExpress.Mvvm.IDialogService DialogService => GetService<DevExpress.Mvvm.IDialogService>();
        protected DevExpress.Mvvm.ICurrentDialogService CurrentDialogService => GetService<DevExpress.Mvvm.ICurrentDialogService>();
        #endregion Service

        #region Commands
        /// <summary>
        /// Bound navigation command that accepts LCPB sensor view models and passes them to
        /// NavigateToSensor, which ignores null.
        /// </summary>
        public DevExpress.Mvvm.DelegateCommand<ControlSoftware.ViewModels.LCPB.LCPBSensorViewModel> NavigateToSensorCommand { get; private set; }
        #endregion Commands

        /// <summary>
        /// Public field rather than property, holding a command that does nothing with its
        /// navigation arguments.
        /// </summary>
        public ICommand NavigatedCommand = new DevExpress.Mvvm.DelegateCommand<DevExpress.Xpf.WindowsUI.Navigation.NavigationEventArgs>((args) => { });
        /// <summary>
        /// Set by LoadedCommand on the first load, so the startup update check runs only once per
        /// view model instance.
        /// </summary>
        private bool viewInitialLoaded;

        public MainViewModel()
        {
            NavigateToSensorCommand = new DevExpress.Mvvm.DelegateCommand<ControlSoftware.ViewModels.LCPB.LCPBSensorViewModel>(NavigateToSensor);

            // Menu order follows insertion order: home, the auto-detect add button, the manual add
            // button in dev mode, the sensor separator, then the bottom-placed items. The
            // settingsService field initializer has already run at this point, so the logging
            // check below can use it.
            MenuItems =
            [
                AddHomeButton(btnHome),
                AddSensorButton(true, autoSensorDetectButton, I18N.MainVmMenuBtnAutoSensorDetection),
            ];
            if (AppMode.IsDevMode)
            {
                MenuItems.Add(AddSensorButton(false, addSensorButton, I18N.MainVmMenuBtnAddSensor));
            }
            MenuItems.Add(_sensorSeperator);
            if (AppMode.IsDevMode)
            {
                MenuItems.Add(AddDevViewButton(devViewButton));
                MenuItems.Add(AddSettingsButton(settingsButton));
            }
            MenuItems.Add(AddTestButton(testButton));
            if (ControlSoftware.Models.Helper.SensorViewModelLoggingHelperStatic.IsLoggingEnabled(settingsService))
                MenuItems.Add(AddProtocolArchiveButton(protocolArchiveButton));
            MenuItems.Add(AddUpdateButton(updateButton));
            MenuItems.Add(AddHelpButton(helpButton));

            // Subscribed only after the initial fill, so the fixed buttons never toggle the
            // separator; only later sensor additions and removals do. Example: outside dev mode
            // with logging disabled the fixed list holds six items, so the first sensor button
            // makes seven and reveals the separator.
            MenuItems.CollectionChanged += MenuItems_CollectionChanged;

            // Stored in a field because the checkbox's own command reads themeCheckBox when
            // clicked.
            themeCheckBox = ThemeSwitch();
            BottomItems = [themeCheckBox];
        }

        #region CheckUpdate
        /// <summary>
        /// Wraps the network check with user feedback. With silent true, as at startup, there is no
        /// wait indicator, no no-update message, and errors are swallowed, but an available update
        /// still opens the dialog.
        /// </summary>
        private async Task CheckUpdateAsync(bool silent)
        {
            try
            {
                if (!silent)
                {
                    DevExpress.Xpf.Core.SplashScreenManager.CreateWaitIndicator()
                        .Show(timeToCloseInMilliseconds: 700);
                }

                // Returns null when the remote version is not newer or the response deserializes
                // to null; exceptions reach the catch below because the inner method rethrows
                // them.
                var updateModel = await CheckUpdateAsync();

                if (updateModel != null)
                {
                    ShowUpdateDialog(updateModel);
                }
                else if (!silent)
                {
                    ShowNoUpdateMessage();
                }
            }
            catch (Exception ex)
            {
                if (!silent)
                {
                    ShowErrorMessage(ex);
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread through the dispatcher, because the startup check calls it from a
        /// thread-pool task. If no dispatcher service is available, the null-conditional call shows
        /// nothing.
        /// </summary>
        private void ShowUpdateDialog(UcUpdateViewModel ucUpdateViewModel)
        {
            DispatcherService?.Invoke(() =>
            {
                var result = DialogService.ShowDialog(new[]
                {
                    new DevExpress.Mvvm.UICommand { Id = "update", Caption = "Update" },
                    new DevExpress.Mvvm.UICommand { Id = "cancel", Caption = "Cancel", IsCancel = true }
                },
                I18N.UcUpdateViewModelBtnCheck,
                "UcUpdateView",
                ucUpdateViewModel
                );

                // The link is opened only when the user chose the update command and the decoded
                // link parses as an absolute http or https URI. Cancel, closing the dialog, or any
                // other link does nothing.
                if (result != null && result.Id == "update" && TryGetWebLink(ucUpdateViewModel.LinkUrl, out var linkUri))
                {
                    // UseShellExecute true lets the shell open the URI with its default handler
                    // instead of treating it as an executable path.
                    Process.Start(new ProcessStartInfo
                    {
                        FileName = linkUri.AbsoluteUri,
                        UseShellExecute = true
                    });
                }
            });
        }

        /// <summary>
        /// Example: a relative string or a file URI fails; a well-formed absolute https address
        /// passes and is returned in uri.
        /// </summary>
        private static bool TryGetWebLink(string link, out Uri uri)
        {
            return Uri.TryCreate(link, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeHttp);
        }

        private void ShowNoUpdateMessage()
        {
            DispatcherService?.Invoke(() =>
            {
                _ = MessageBoxService.ShowMessage(
                    I18N.UcUpdateViewModelNoUpdate,
                    I18N.UcUpdateViewModelBtnCheck,
                    DevExpress.Mvvm.MessageButton.OK,
                    DevExpress.Mvvm.MessageIcon.Information);
            });
        }

        private void ShowErrorMessage(Exception e)
        {
            DispatcherService?.Invoke(() =>
            {
                // Falls back to an empty string, so the message box never receives null text.
                _ = MessageBoxService.ShowMessage(
                    e.Message ?? string.Empty,
                    I18N.UcUpdateViewModelBtnCheck,
                    DevExpress.Mvvm.MessageButton.OK,
                    DevExpress.Mvvm.MessageIcon.Error);
            });
        }

        /// <summary>
        /// Downloads the update description from the configured URL, deserializes it and compares
        /// its version with the executing assembly's version. Every exit path closes open splash
        /// screens, including the wait indicator shown by the caller. Failures are rethrown after
        /// that cleanup, so the caller decides whether to report them.
        /// </summary>
        private static async Task<UcUpdateViewModel> CheckUpdateAsync()
        {
            try
            {
                var httpClient = new HttpClient();
                var updateContent = await httpClient.GetStringAsync(Settings.Default.GallanixUpdateUrl);
                var update = JsonConvert.DeserializeObject<UcUpdateViewModel.UpdateModel>(updateContent);

                if (update != null)
                {
                    var version = Assembly.GetExecutingAssembly().GetName().Version;
                    if (version == null || update.VersionObject <= version)
                    {
                        DevExpress.Xpf.Core.SplashScreenManager.CloseAll(ignoreLiveTime: false);
                        return null;
                    }

                    // The download link arrives encoded and is decoded here; TryGetWebLink filters
                    // the result before anything is opened.
                    var downloadLink = EncryptingDecrypting.DecryptFromBase64(update.DownloadLink);

                    var viewModel = new UcUpdateViewModel
                    {
                        CurrentVersion = $"V{version}",
                        Version = update.Version,
                        LinkUrl = downloadLink,
                        ReleaseNotes = update.ReleaseNotes
                    };
                    DevExpress.Xpf.Core.SplashScreenManager.CloseAll(ignoreLiveTime: false);
                    return viewModel;
                }
            }
            catch
            {
                // Fehler beim Update-Check meldet der Aufrufer (beim Start still)
                DevExpress.Xpf.Core.SplashScreenManager.CloseAll(ignoreLiveTime: false);
                throw;
            }
            // Reached only when deserialization produced null.
            DevExpress.Xpf.Core.SplashScreenManager.CloseAll(ignoreLiveTime: false);
            return null;
        }

        /// <summary>
        /// Manual update button. Unlike the startup path it calls the check with silent false, so
        /// the user always sees an update dialog, a no-update message or an error.
        /// </summary>
        private HamburgerMenuNavigationButton AddUpdateButton(string btnName)
        {
            return new HamburgerMenuNavigationButton
            {
                Name = btnName,
                Placement = HamburgerMenuItemPlacement.Bottom,
                Content = I18N.UcUpdateViewModelBtnCheck,
                Command = new DevExpress.Mvvm.AsyncCommand(async () => await CheckUpdateAsync(silent: false)),
                Glyph = new DevExpress.Xpf.Core.SvgImageSourceExtension
                {
                    Uri = new Uri("pack://application:,,,/DevExpress.Images.v25.2;component/SvgImages/Dashboards/Update.svg")
                }.ProvideValue(null) as ImageSource,
            };
        }
        #endregion CheckUpdate

        #region AddSensor 
        /// <summary>
        /// sensorNo is read here and advanced only after a sensor object was obtained, so a
        /// cancelled dialog or a failed detection reuses the same number next time. Example: the
        /// first success uses 0 and leaves sensorNo at 1.
        /// </summary>
        private async Task AddSensorAsync(bool autoDetect)
        {
            var sensor = autoDetect
                ? await AutoDetectSensorAsync(sensorNo)
                : AddSensorManual(sensorNo);

            if (sensor != null)
            {
                var sensorViewModel = CreateSensorViewModel(sensor, sensorNo);
                if (sensorViewModel != null)
                {
                    // Handlers are attached before the button exists, and the button must be in
                    // MenuItems before NavigateToSensor colours it.
                    ConfigureSensorViewModel(sensorViewModel);
                    AddSensorButtonToMenu(sensorViewModel);
                    NavigateToSensor(sensorViewModel);
                }

                // Incremented even when no view model was created.
                sensorNo++;
            }
        }

        /// <summary>
        /// Chooses the view model by the sensor's runtime type. Any other IConnect type throws
        /// NotImplementedException, which propagates out of AddSensorAsync.
        /// </summary>
        private ISensorViewModel CreateSensorViewModel(IConnect sensor, int sensorNo)
        {
            return sensor switch
            {
                LCPBBase lcpbSensor => new LCPBSensorViewModel(lcpbSensor, sensorNo, settingsService: settingsService),
                XCRX_Base xcrxSensor => new XCRXSensorViewModel(xcrxSensor, sensorNo, settingsService: settingsService),
                _ => throw new NotImplementedException(),
            };
        }

        /// <summary>
        /// An output type change removes the sensor, and a measurement start or stop recalculates
        /// which menu buttons are enabled.
        /// </summary>
        private void ConfigureSensorViewModel(ISensorViewModel sensorViewModel)
        {
            sensorViewModel.OutputTypeChanged += SensorViewModel_OutputTypeChanged;
            sensorViewModel.MeasurementStartedChanged += SensorViewModel_MeasurementStartedChanged;
        }

        /// <summary>
        /// The view model is stored as CommandParameter. RemoveSensorAsync,
        /// SetSensorButtonBackground and the measurement handler find this button by comparing
        /// against that reference.
        /// </summary>
        private void AddSensorButtonToMenu(ISensorViewModel sensorViewModel)
        {
            var button = new HamburgerMenuNavigationButton
            {
                Content = sensorViewModel.Name,
                CommandParameter = sensorViewModel,
                Glyph = new SvgImageSourceExtension
                {
                    Uri = new Uri("pack://application:,,,/DevExpress.Images.v25.2;component/SvgImages/Dashboards/Gauges.svg")
                }.ProvideValue(null) as ImageSource,
                RightContent = new SimpleButton
                {
                    Command = new DevExpress.Mvvm.DelegateCommand(() => RemoveSensorAsync(sensorViewModel)),
                    CommandParameter = sensorViewModel,
                    Glyph = new SvgImageSourceExtension
                    {
                        Uri = new Uri("pack://application:,,,/DevExpress.Images.v25.2;component/SvgImages/Spreadsheet/ClearHyperlinks.svg")
                    }.ProvideValue(null) as ImageSource,
                },
                Command = new DevExpress.Mvvm.DelegateCommand(() => NavigateToSensor(sensorViewModel))
            };

            // Connection loss may be raised off the UI thread, so the mostly transparent red tint
            // and the message go through the dispatcher.
            sensorViewModel.ConnectionLostHandler.ConnectionLost += (s, e) =>
            {
                DispatcherService?.Invoke(() =>
                {
                    button.Background = new SolidColorBrush(Color.FromArgb(0x19, 0xFF, 0x00, 0x00));
                    _ = MessageBoxService.ShowMessage(I18N.DialogLostConnectionMessage, I18N.DialogLostConnectionTitle, DevExpress.Mvvm.MessageButton.OK, DevExpress.Mvvm.MessageIcon.Error);
                });
                RaisePropertiesChanged(nameof(button));
            };

            MenuItems.Add(button);
            RaisePropertiesChanged(nameof(MenuItems));
        }

        /// <summary>
        /// Shared factory for both add buttons: autoDetect true searches for a sensor interface,
        /// and false opens the manual connect dialog.
        /// </summary>
        private HamburgerMenuNavigationButton AddSensorButton(bool autoDetect, string btnName, string btnContent)
        {
            return new HamburgerMenuNavigationButton
            {
                Name = btnName,
                Content = btnContent,
                Command = new DevExpress.Mvvm.AsyncCommand(async () => await AddSensorAsync(autoDetect)),
                Glyph = new SvgImageSourceExtension
                {
                    Uri = new Uri("pack://application:,,,/DevExpress.Images.v25.2;component/SvgImages/Icon Builder/Actions_Add.svg")
                }.ProvideValue(null) as ImageSource
            };
        }

        /// <summary>
        /// Button names are lookup keys: EnableAddSensorButton and the measurement handler find
        /// buttons in MenuItems by these strings.
        /// </summary>
        private const string addSensorButton = "addSensorButton";
        private const string autoSensorDetectButton = "autoSensorDetectButton";

        private const string devViewButton = "devViewButton";
        private const string btnHome = "homeButton";
        private const string protocolArchiveButton = "protocolArchiveButton";
        private const string settingsButton = "settingsButton";
        private const string updateButton = "updateButton";
        private const string helpButton = "helpButton";
        private const string testButton = "testButton";

        /// <summary>
        /// Uses the first free sensor interface port. An empty result is turned into an exception,
        /// so it takes the same error path as a failed detection. Returns null on any failure.
        /// </summary>
        private async Task<IConnect> AutoDetectSensorAsync(int sensorNo)
        {
            DevExpress.Xpf.Core.SplashScreenManager.CreateWaitIndicator()
               .Show(timeToCloseInMilliseconds: 700);

            IConnect sensor = null;
            try
            {
                string port = SensorInterfaceHelper.GetFirstClosedPort();
                if (string.IsNullOrEmpty(port))
                {
                    throw new Exception("No SensorInterface found");
                }

                sensor = await DetectSensorAsync(sensorNo, port);
                // After a successful detection the add buttons are disabled outside dev mode. In
                // dev mode they stay on, and while a measurement runs nothing changes.
                EnableAddSensorButton(false);
            }
            catch (Exception ex)
            {
                HandleAutoDetectError(ex);
            }

            // Closes the wait indicator in the success case; on failure the error handler has
            // already closed it before its message box.
            DevExpress.Xpf.Core.SplashScreenManager.CloseAll(ignoreLiveTime: false);
            return sensor;
        }

        /// <summary>
        /// Detection runs on a thread-pool thread, so the UI stays responsive while it works.
        /// </summary>
        private static async Task<IConnect> DetectSensorAsync(int sensorNo, string port)
        {
            var autoDetectSensor = new Models.Sensor.AutoSensorDetect();
            return await Task.Run(() => autoDetectSensor.AutoDetect(sensorNo, port, false));
        }

        /// <summary>
        /// Re-enables the add buttons and offers the manual dialog. Choosing Yes starts
        /// AddSensorAsync(false) from inside this handler. The failed detection still returns null,
        /// so the outer AddSensorAsync adds nothing and leaves numbering to the manual call.
        /// </summary>
        private void HandleAutoDetectError(Exception e)
        {
            DevExpress.Xpf.Core.SplashScreenManager.CloseAll(ignoreLiveTime: false);
            EnableAddSensorButton(true);
            var result = MessageBoxService.ShowMessage(
                I18N.MainVmMbTextConnectionErrorAutoDetect + "\n" + e.Message,
                I18N.MainVmMbCaptionConnectionError,
                DevExpress.Mvvm.MessageButton.YesNo,
                DevExpress.Mvvm.MessageIcon.Error);

            if (result == DevExpress.Mvvm.MessageResult.Yes)
            {
                _ = AddSensorAsync(false);
            }
        }

        /// <summary>
        /// Does nothing while any measurement is running. In dev mode the OR keeps both buttons
        /// enabled whatever enableBtn is. Otherwise false blocks further adds until a removal
        /// passes true.
        /// </summary>
        private void EnableAddSensorButton(bool enableBtn)
        {
            if (anyMeasurementStarted)
            {
                return;
            }

            HamburgerMenuNavigationButton addSensorBtn;
            HamburgerMenuNavigationButton autoSensorDetectBtn;
            // A button that is not in the menu, such as the manual add button outside dev mode, is
            // skipped by the null checks.
            addSensorBtn = MenuItems.Where(c => c is HamburgerMenuNavigationButton)
                .Select(c => (HamburgerMenuNavigationButton)c)
                .FirstOrDefault(c => c.Name == addSensorButton);
            if (addSensorBtn != null)
            {
                addSensorBtn.IsEnabled = AppMode.IsDevMode | enableBtn;
            }
            autoSensorDetectBtn = MenuItems.Where(c => c is HamburgerMenuNavigationButton)
                .Select(c => (HamburgerMenuNavigationButton)c)
                .FirstOrDefault(c => c.Name == autoSensorDetectButton);

            if (autoSensorDetectBtn != null)
            {
                autoSensorDetectBtn.IsEnabled = AppMode.IsDevMode | enableBtn;
            }

            RaisePropertiesChanged(nameof(MenuItems));
        }

        /// <summary>
        /// Shows the modal connect dialog and returns the connected sensor only when the dialog
        /// closes through the connect command. Cancel, or closing the window, returns null.
        /// </summary>
        private IConnect AddSensorManual(int sensorNo)
        {
            AddSensorViewModel viewModel = new();
            IConnect selectedSensor = null;

            var connectCommand = new DevExpress.Mvvm.UICommand
            {
                Id = "connect",
                IsDefault = false,
                IsCancel = false,
                Caption = I18N.MainVmBtnConnect,
                Glyph = new Uri("pack://application:,,,/DevExpress.Images.v25.2;component/SvgImages/Spreadsheet/Hyperlink.svg"),
                AsyncDisplayMode = DevExpress.Mvvm.AsyncDisplayMode.Wait,
                Command = new DevExpress.Mvvm.AsyncCommand<System.ComponentModel.CancelEventArgs>(
                    async (cancelArgs) =>
                    {
                        // The sensor object is created before connecting, so it can be
                        // disconnected again if the connection fails.
                        selectedSensor = viewModel.SelectedSensor.Sensor.CreateSensor(sensorNo);
                        try
                        {
                            selectedSensor.Connect(viewModel.SelectedSensorInterfaceSerialNumber);
                            EnableAddSensorButton(false);
                        }
                        catch (Exception e)
                        {
                            EnableAddSensorButton(true);
                            // Setting Cancel keeps the dialog open after a failed connect, so the
                            // user can pick another sensor or interface.
                            cancelArgs.Cancel = true;
                            await selectedSensor.DisconnectAsync();
                            _ = MessageBoxService.ShowMessage(
                                string.Format(I18N.MainVmMbTextConnectionError,
                                viewModel.SelectedSensor.Sensor.GetType().Name.Replace("_", " ")) + "\n" + e.Message,
                                I18N.MainVmMbCaptionConnectionError,
                                DevExpress.Mvvm.MessageButton.OK,
                                DevExpress.Mvvm.MessageIcon.Error);
                        }
                    },
                    (cancelArgs) => viewModel.SelectedSensorInterfaceSerialNumber != null && viewModel.SelectedSensor != null)
            };

            var cancelCommand = new DevExpress.Mvvm.UICommand
            {
                Id = "cancel",
                IsDefault = true,
                IsCancel = true,
                Caption = I18N.MainVmBtnCancel,
                Glyph = new Uri("pack://application:,,,/DevExpress.Images.v25.2;component/SvgImages/Outlook Inspired/Cancel.svg"),
            };

            // Compares by reference with connectCommand: any other result, including the cancel
            // command or null from closing the window, yields null.
            return DialogService.ShowDialog(dialogCommands: new[] { connectCommand, cancelCommand },
                title: I18N.MainVmDialogTitelConnect,
                documentType: "AddSensorView",
                viewModel: viewModel) != connectCommand ? null : selectedSensor;
        }
        #endregion AddSensor

        #region Sensor Remove
        /// <summary>
        /// Removes the sensor and informs the user, with the event string formatted into the
        /// message. Marshalled to the UI thread because MenuItems and message boxes belong to it.
        /// </summary>
        private void SensorViewModel_OutputTypeChanged(object sender, string e)
        {
            DispatcherService?.Invoke(() =>
            {
                if (sender is ISensorViewModel sensorViewModel)
                {
                    // Removal is started here but not awaited before the message box appears.
                    _ = RemoveSensorAsync(sensorViewModel).ConfigureAwait(true);
                    _ = MessageBoxService.ShowMessage(
                        string.Format(I18N.DialogOutputtypeChangedMessage, e),
                        I18N.DialogOutputtypeChangedTitle,
                        DevExpress.Mvvm.MessageButton.OK,
                        DevExpress.Mvvm.MessageIcon.Information);
                }
            });
        }
        /// <summary>
        /// True while any sensor button's view model reports a running measurement;
        /// EnableAddSensorButton reads it and refuses changes during measurement.
        /// </summary>
        private bool anyMeasurementStarted;

        private readonly DevExpress.Xpf.WindowsUI.HamburgerMenuBottomBarCheckBox themeCheckBox;

        /// <summary>
        /// The bool argument is ignored and the flag is recomputed from every sensor button.
        /// Stopping one sensor while another still measures therefore keeps it true.
        /// </summary>
        private void SensorViewModel_MeasurementStartedChanged(object sender, bool e)
        {
            if (sender is ISensorViewModel senderViewModel)
            {
                anyMeasurementStarted = MenuItems.OfType<HamburgerMenuNavigationButton>()
                    .Select(btn => btn.CommandParameter)
                    .OfType<ISensorViewModel>()
                    .Any(svm => svm.IsMeasurementStarted);

                // The listed buttons are toggled only in dev mode; outside dev mode this loop
                // changes nothing and only the flag takes effect.
                foreach (var item in MenuItems)
                {
                    if (AppMode.IsDevMode)
                    {
                        if (item is HamburgerMenuNavigationButton button)
                        {
                            if (button.Name == addSensorButton || button.Name == autoSensorDetectButton || button.Name == devViewButton || button.Name == protocolArchiveButton || button.Name == settingsButton || button.Name == updateButton)
                            {
                                button.IsEnabled = !anyMeasurementStarted;
                            }
                        }
                    }
                }
                RaisePropertiesChanged(nameof(MenuItems));
            }
        }

        /// <summary>
        /// Closes the sensor, ignoring close errors so the button is still removed. It then drops
        /// the first button whose CommandParameter is this view model and returns to the home view.
        /// All exceptions, including those from navigation, are swallowed.
        /// </summary>
        private async Task RemoveSensorAsync(ISensorViewModel sensorViewModel)
        {
            try
            {
                if (sensorViewModel == null)
                {
                    return;
                }

                try
                {
                    await sensorViewModel.CloseAsync();
                }
                catch { }

                // Index loop that modifies the collection only once, immediately before break, so
                // no enumeration is invalidated.
                for (int i = 0; i < MenuItems.Count; i++)
                {
                    if (MenuItems[i] is HamburgerMenuNavigationButton button &&
                        button.CommandParameter == sensorViewModel)
                    {
                        // Re-enabling has no effect while another measurement is running.
                        EnableAddSensorButton(true);
                        _ = MenuItems.Remove(MenuItems[i]);
                        break;
                    }
                }
                NavigationService.Navigate("HomeView");
            }
            catch { }
        }
        #endregion Sensor Remove

        #region Selektion/Navigation
        /// <summary>
        /// Applies to every navigation button, fixed ones included. All others become transparent,
        /// which also clears a connection-lost tint on other sensors. This sensor's button becomes
        /// faint red when disconnected and faint green when connected.
        /// </summary>
        private void SetSensorButtonBackground(ISensorViewModel sensorViewModel)
        {
            for (int i = 0; i < MenuItems.Count; i++)
            {
                if (MenuItems[i] is HamburgerMenuNavigationButton button)
                {
                    button.Background = button.CommandParameter != sensorViewModel
                        ? Brushes.Transparent
                        : !sensorViewModel.IsConnected
                            ? new SolidColorBrush(Color.FromArgb(0x19, 0xFF, 0x00, 0x00))
                            : new SolidColorBrush(Color.FromArgb(0x19, 0x00, 0xFF, 0x00));
                }
            }
        }

        /// <summary>
        /// Null is ignored. The button is recoloured on every call, but navigation happens only
        /// when the current view model differs, so clicking the active sensor only refreshes its
        /// colour.
        /// </summary>
        private void NavigateToSensor(ISensorViewModel sensorViewModel)
        {
            if (sensorViewModel == null)
            {
                return;
            }

            SetSensorButtonBackground(sensorViewModel);
            if (NavigationService.Current != sensorViewModel)
            {
                // The view name comes from the view model, and the view model instance itself is
                // handed to the navigated view.
                NavigationService.Navigate(sensorViewModel.ViewName, sensorViewModel, null, null, false);
            }
        }
        #endregion Selektion/Navigation

        #region SeperatorVisibily und ThemeChange
        /// <summary>
        /// A count above six shows the separator. A dev-mode menu starts with nine or ten items, so
        /// any later change keeps it visible. The plain six-item menu shows it only while at least
        /// one sensor button exists. Hidden, unlike Collapsed, keeps its layout space.
        /// </summary>
        private void MenuItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _sensorSeperator.Visibility = (sender as ObservableCollection<IHamburgerMenuItem>)?.Count > 6 ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// The initial check state mirrors the operating system theme. The command reads the
        /// checkbox through the themeCheckBox field, which the constructor assigns before any click
        /// can happen. Checked selects dark and unchecked selects light.
        /// </summary>
        private DevExpress.Xpf.WindowsUI.HamburgerMenuBottomBarCheckBox ThemeSwitch()
        {
            var osTheme = ThemeHelper.GetOsTheme();
            var btn = new HamburgerMenuBottomBarCheckBox
            {
                Content = "Theme",
                IsChecked = osTheme == ThemeHelper.Theme.Dark,
                Glyph = GetGlyph(osTheme),
            };
            btn.Command = new DevExpress.Mvvm.DelegateCommand(() =>
            {
                var newTheme = themeCheckBox.IsChecked.GetValueOrDefault() ? ThemeHelper.Theme.Dark : ThemeHelper.Theme.Light;
                ThemeHelper.SetAppTheme(newTheme);
                themeCheckBox.Glyph = GetGlyph(newTheme);
            });
            return btn;
        }


        /// <summary>
        /// Returns the opposite theme's icon: a dark theme gets the sun and a light theme gets the
        /// moon.
        /// </summary>
        private static ImageSource GetGlyph(ThemeHelper.Theme theme)
        {
            var darkIconUri = new Uri("pack://application:,,,/DevExpress.Images.v25.2;component/SvgImages/Icon Builder/Weather_Moon.svg");
            var lightIconUri = new Uri("pack://application:,,,/DevExpress.Images.v25.2;component/SvgImages/Icon Builder/Weather_Sunny.svg");

            return new SvgImageSourceExtension
            {
                Uri = theme == ThemeHelper.Theme.Dark ? lightIconUri : darkIconUri
            }.ProvideValue(null) as ImageSource;
        }

        /// <summary>
        /// Home, dev and help buttons navigate through NavigationTargetTypeName instead of a
        /// command.
        /// </summary>
        private static HamburgerMenuNavigationButton AddHomeButton(string btnName)
        {
            return new HamburgerMenuNavigationButton
            {
                Name = btnName,
                Content = I18N.MainVmMenuBtnHome,
                NavigationTargetTypeName = "HomeView",
                Glyph = new SvgImageSourceExtension
                {
                    Uri = new Uri("pack://application:,,,/DevExpress.Images.v25.2;component/SvgImages/Icon Builder/Actions_Home.svg")
                }.ProvideValue(null) as ImageSource
            };
        }

        private static HamburgerMenuNavigationButton AddDevViewButton(string btnName)
        {
            return new HamburgerMenuNavigationButton
            {
                Name = btnName,
                Placement = HamburgerMenuItemPlacement.Bottom,
                Content = "DEV",
                NavigationTargetTypeName = "DevView",
                Glyph = new SvgImageSourceExtension
                {
                    Uri = new Uri("pack://application:,,,/DevExpress.Images.v25.2;component/SvgImages/XAF/ModelEditor_Controllers.svg")
                }.ProvideValue(null) as ImageSource
            };
        }

        private static HamburgerMenuNavigationButton AddHelpButton(string btnName)
        {
            return new HamburgerMenuNavigationButton
            {
                Name = btnName,
                Placement = HamburgerMenuItemPlacement.Bottom,
                Content = I18N.MainVmMenuBtnHelp,
                NavigationTargetTypeName = "HelpView",
                Glyph = new SvgImageSourceExtension
                {
                    Uri = new Uri("pack://application:,,,/DevExpress.Images.v25.2;component/SvgImages/DiagramIcons/BindingEditorHelpIcon.svg")
                }.ProvideValue(null) as ImageSource
            };
        }

        /// <summary>
        /// Added only when logging is enabled. Each click creates a fresh archive view model over
        /// the shared settingsService and subscribes OnAddSensorFromLog to it.
        /// </summary>
        private HamburgerMenuNavigationButton AddProtocolArchiveButton(string btnName)
        {
            return new HamburgerMenuNavigationButton
            {
                Name = btnName,
                Placement = HamburgerMenuItemPlacement.Bottom,
                Content = "Protocol Archive",
                Glyph = new SvgImageSourceExtension
                {
                    Uri = new Uri("pack://application:,,,/DevExpress.Images.v25.2;component/SvgImages/Business Objects/BO_List.svg")
                }.ProvideValue(null) as ImageSource,

                Command = new DevExpress.Mvvm.DelegateCommand(() =>
                {
                    var viewModel = new ProtocolArchiveViewModel(settingsService: settingsService);

                    viewModel.OnSensorClicked += OnAddSensorFromLog;

                    NavigationService.Navigate("ProtocolArchiveView", viewModel, null, null, false);
                })
            };
        }

        /// <summary>
        /// Event handlers cannot be awaited, so the async work is started and its task discarded;
        /// OnAddSensorFromLogAsync handles its own errors.
        /// </summary>
        private void OnAddSensorFromLog(object sender, SensorViewModelLoggingFileResult e)
        {
            _ = OnAddSensorFromLogAsync(e);
        }

        /// <summary>
        /// Opens a logged sensor as a menu entry. The file name is split at its first dash into a
        /// display name and a second line. A button name built by removing dashes, dots and spaces
        /// serves as a duplicate key, so reopening the same file returns without adding anything.
        /// </summary>
        private async Task OnAddSensorFromLogAsync(SensorViewModelLoggingFileResult e)
        {
            ISensorViewModel sensorViewModel;

            try
            {
                DevExpress.Xpf.Core.SplashScreenManager.CreateWaitIndicator()
                .Show(timeToCloseInMilliseconds: 700);

                // Example: ab-cd.x gives name ab, second line cd.x and button name abcdx. Without
                // any dash, IndexOf returns -1, the range throws, and the catch shows the
                // exception message.
                var name = e.FileName[..e.FileName.IndexOf('-')];
                var date = e.FileName[(e.FileName.IndexOf('-') + 1)..];
                string btnName = e.FileName.Replace("-", "").Replace(".", "").Replace(" ", "") ?? "";

                foreach (var item in MenuItems)
                {
                    if (item is HamburgerMenuNavigationButton existingButton && existingButton.Name == btnName)
                    {
                        return;
                    }
                }

                // CapFill and Custom types load as LCPB view models and the CRX types as XCRX view
                // models; any other type throws and ends in the error message.
                switch (e.SensorType)
                {
                    case SensorType.CapFill96:
                    case SensorType.CapFill25:
                    case SensorType.Custom:
                        sensorViewModel = await LCPBSensorViewModel.CreateFromLogAsync(e);
                        break;

                    case SensorType.LCRX:
                    case SensorType.QCRX:
                    case SensorType.QCRA:
                        sensorViewModel = await XCRXSensorViewModel.CreateFromLogAsync(e);
                        break;
                    default:
                        throw new NotImplementedException();
                }

                // A null result from the log loader ends quietly; the finally block still closes
                // the wait indicator.
                if (sensorViewModel == null)
                {
                    return;
                }

                // Unlike live sensors, log entries get no output-type or measurement handlers and
                // do not disable the add buttons. Only their CommandParameter ties them into
                // removal and highlighting.
                var button = new HamburgerMenuNavigationButton
                {
                    Name = btnName,
                    Content = new TextBlock { Text = name + "-LOG" + "\r\n" + date, TextWrapping = TextWrapping.Wrap, FontSize = 12 },
                    CommandParameter = sensorViewModel,
                    Glyph = new SvgImageSourceExtension
                    {
                        Uri = new Uri("pack://application:,,,/DevExpress.Images.v25.2;component/SvgImages/Dashboards/Gauges.svg")
                    }.ProvideValue(null) as ImageSource,

                    RightContent = new SimpleButton
                    {
                        Command = new DevExpress.Mvvm.AsyncCommand(async () =>
                        {
                            try
                            {
                                // Close errors are ignored so removal still happens;
                                // RemoveSensorAsync then runs its own close and drops the button.
                                await sensorViewModel.CloseAsync();
                            }
                            catch
                            {
                            }

                            await RemoveSensorAsync(sensorViewModel).ConfigureAwait(true);
                        }),

                        CommandParameter = sensorViewModel,
                        Glyph = new SvgImageSourceExtension
                        {
                            Uri = new Uri("pack://application:,,,/DevExpress.Images.v25.2;component/SvgImages/Spreadsheet/ClearHyperlinks.svg")
                        }.ProvideValue(null) as ImageSource,
                    },

                    Command = new DevExpress.Mvvm.DelegateCommand(() =>
                    {
                        if (NavigationService.Current != sensorViewModel)
                        {
                            NavigateToSensor(sensorViewModel);
                        }
                    })
                };

                MenuItems.Add(button);
                // Highlights the new entry without navigating to it.
                SetSensorButtonBackground(sensorViewModel);
                RaisePropertiesChanged(nameof(MenuItems));
            }
            catch (Exception exception)
            {
                DevExpress.Xpf.Core.SplashScreenManager.CloseAll(ignoreLiveTime: false);
                _ = MessageBoxService.ShowMessage(exception.Message, "Error", DevExpress.Mvvm.MessageButton.OK, DevExpress.Mvvm.MessageIcon.Error);
            }
            finally
            {
                // Runs on every exit, including the duplicate and null returns, so the wait
                // indicator does not stay open.
                DevExpress.Xpf.Core.SplashScreenManager.CloseAll(ignoreLiveTime: false);
            }
        }

        /// <summary>
        /// One settings service instance is shared by every view model created here and by the
        /// logging check in the constructor. As a field initializer, it exists before the
        /// constructor body runs.
        /// </summary>
        ISettingsService settingsService = new SettingsService();
        /// <summary>
        /// Dev mode only; each click builds a new SettingsViewModel over the shared service.
        /// </summary>
        private HamburgerMenuNavigationButton AddSettingsButton(string btnName)
        {
            return new HamburgerMenuNavigationButton
            {
                Name = btnName,
                Placement = HamburgerMenuItemPlacement.Bottom,
                Content = I18N.MainVmMenuBtnSettings,

                Command = new DevExpress.Mvvm.DelegateCommand(() =>
                {
                    var viewModel = new SettingsViewModel(settingsService);
                    NavigationService.Navigate("SettingsView", viewModel, null, null, false);
                }),

                Glyph = new SvgImageSourceExtension
                {
                    Uri = new Uri("pack://application:,,,/DevExpress.Images.v25.2;component/SvgImages/Scheduling/ViewSettings.svg")
                }.ProvideValue(null) as ImageSource,
            };
        }
        #endregion

        #region Test
        /// <summary>
        /// Decides the test button's target. It is false until the first click opens the switches
        /// view. Later clicks open the user control view with a new view model each time.
        /// </summary>
        private bool isCreated = false;

        private HamburgerMenuNavigationButton AddTestButton(string btnName)
        {
            var button = new HamburgerMenuNavigationButton
            {
                Name = btnName,
                Placement = HamburgerMenuItemPlacement.Bottom,
                Content = "Test",
                Glyph = new SvgImageSourceExtension
                {
                    Uri = new Uri("pack://application:,,,/DevExpress.Images.v25.2;component/SvgImages/XAF/ModelEditor_Controllers.svg")
                }.ProvideValue(null) as ImageSource
            };

            button.Command = new DevExpress.Mvvm.DelegateCommand(() =>
            {
                if (NavigationService.Current != "UserControlViewModel")
                {
                    if (isCreated)
                    {
                        NavigationService.Navigate("UserControlView", new UserControlViewModel(settingsService), null, null, false);
                        return;
                    }

                    XCRXSwitchesViewModel viewModel = new XCRXSwitchesViewModel();
                    isCreated = true;
                    NavigationService.Navigate("XCRXSwitchesView", viewModel, null, null, false);
                }
            });

            return button;
        }
        #endregion

        #region GeneralCommands
        /// <summary>
        /// The getter returns a new command on each read. Its work runs on a thread-pool task, so
        /// the startup update dialog has to reach the UI thread through the dispatcher.
        /// viewInitialLoaded limits the check to the first load.
        /// </summary>
        public ICommand LoadedCommand
        {
            get
            {
                return new DevExpress.Mvvm.DelegateCommand(() =>
                {
                    _ = Task.Run(async () =>
                    {
                        if (!viewInitialLoaded)
                        {
                            viewInitialLoaded = true;
                            await CheckUpdateAsync(true);
                        }
                    });
                });
            }
        }

        /// <summary>
        /// Starts hidden; MenuItems_CollectionChanged changes its visibility as items are added or
        /// removed.
        /// </summary>
        private readonly DevExpress.Xpf.WindowsUI.HamburgerMenuItemSeparator _sensorSeperator =
            new DevExpress.Xpf.WindowsUI.HamburgerMenuItemSeparator()
            {
                Visibility = Visibility.Hidden
            };

        /// <summary>
        /// Number for the next sensor. It starts at zero, is advanced by AddSensorAsync after each
        /// sensor obtained, and is not reduced when sensors are removed.
        /// </summary>
        private int sensorNo;

        /// <summary>
        /// Bound menu content. The constructor assigns it once, and later changes raise
        /// CollectionChanged, which drives the separator.
        /// </summary>
        public ObservableCollection<IHamburgerMenuItem> MenuItems { get; private set; }
        /// <summary>
        /// Holds only the theme checkbox.
        /// </summary>
        public ObservableCollection<object> BottomItems { get; private set; }
        #endregion GeneralCommands
    }
}
