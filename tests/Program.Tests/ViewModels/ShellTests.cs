/*
 * Tests view models that need no device: the home and help texts under AppMode.IsDevMode, the
 * update model parsed from JSON, the sensor list of AddSensorViewModel, and the bounded live chart
 * collection. Changes to the global mode flag are undone in a finally block.
 */
using System.Collections.Specialized;
using ControlSoftware;
using ControlSoftware.Models;
using ControlSoftware.Models.LCPB;
using ControlSoftware.Models.Sensor;
using ControlSoftware.Models.XCRX;
using ControlSoftware.Properties;
using ControlSoftware.ViewModels;
using GALLANIX.Framework.Communication20.Interface;
using Newtonsoft.Json;

namespace Program.Tests.ViewModels
{
    // AppMode.IsDevMode is global: tests that set it share this collection.
    [Collection("AppMode")]
    public class ShellTests
    {
        [Fact]
        public void HomeAndHelp_ShowTheTextsOfTheMode()
        {
            // The global flag is saved here and restored in finally, so a failing assertion does
            // not leave later tests in dev mode.
            bool devMode = AppMode.IsDevMode;
            try
            {
                // The expected title is built from the program assembly's version, so the test
                // follows version changes.
                string title = "Control Software V" + typeof(HomeViewModel).Assembly.GetName().Version;

                AppMode.IsDevMode = false;
                var home = new HomeViewModel();
                Assert.Equal(title, home.Title);
                Assert.Equal(I18N.HomeViewModelDescriptionCustom, home.Description);

                AppMode.IsDevMode = true;
                home = new HomeViewModel();
                // Dev mode appends a fixed suffix to the title and shows the internal description
                // instead of the customer one.
                Assert.Equal(title + " - GALLANIX INTERNAL VERSION", home.Title);
                Assert.Equal(I18N.HomeViewModelDescription, home.Description);
                Assert.NotEqual(home.Description, I18N.HomeViewModelDescriptionCustom);
            }
            finally
            {
                AppMode.IsDevMode = devMode;
            }

            var help = new HelpViewModel();
            Assert.Equal(I18N.HelpViewMessage, help.Message);
            Assert.Equal(I18N.HelpViewLinkText, help.LinkText);
            Assert.Equal(I18N.HelpViewPhone, help.Phone);
            // The help link must parse as an absolute https URL.
            Assert.True(Uri.TryCreate(help.LinkUrl, UriKind.Absolute, out var link) && link.Scheme == Uri.UriSchemeHttps);
        }

        [Fact]
        public void UpdateModel_ReadsTheVersion_AndRefusesAMissingLinkOrVersion()
        {
            var update = JsonConvert.DeserializeObject<UcUpdateViewModel.UpdateModel>("{\"Version\":\"V2.0.1.0\",\"DownloadLink\":\"abc\"}");

            // The version string carries a leading "V" and is still expected to read as 2.0.1.0.
            Assert.Equal(new Version(2, 0, 1, 0), update.VersionObject);
            // This holds only while the program's own version stays below 2.0.1.0.
            Assert.True(update.VersionObject > typeof(UcUpdateViewModel).Assembly.GetName().Version);
            // Missing release notes default to an empty string, but a missing DownloadLink or
            // Version fails deserialization.
            Assert.Equal(string.Empty, update.ReleaseNotes);
            Assert.Throws<JsonSerializationException>(() => JsonConvert.DeserializeObject<UcUpdateViewModel.UpdateModel>("{\"Version\":\"V2.0.1.0\"}"));
            Assert.Throws<JsonSerializationException>(() => JsonConvert.DeserializeObject<UcUpdateViewModel.UpdateModel>("{\"DownloadLink\":\"abc\"}"));
        }

        [Fact]
        public void AddSensor_OffersTheFiveSensorsOfBothFamilies_AndNoPortWithoutInterface()
        {
            var viewModel = new AddSensorViewModel();
            viewModel.PreviewMouseLeftButtonDownCommand.Execute(null);

            Assert.Equal(["LCPBOneWire", "LCPBTwoWire", "QCRA", "QCRB001D", "LCRB001D"], viewModel.SensorList.Select(c => c.Name));
            // With no interface attached, the serial number list stays empty, nothing is selected
            // and the sensor type choice stays disabled.
            Assert.Empty(viewModel.SerialNumberList);
            Assert.Null(viewModel.SelectedSensorInterfaceSerialNumber);
            Assert.False(viewModel.EnableSensorType);
            // The test expects an ISensor's display name to be its class name with the underscore
            // shown as a space.
            Assert.Equal("Test Sensor", new SensorItem(new Test_Sensor()).Name);

            foreach (var item in viewModel.SensorList)
            {
                // Each entry must build the family its name points to, here with sensor number 3,
                // and the new sensor starts out disconnected.
                IConnect sensor = item.Sensor.CreateSensor(3);
                Assert.True(item.Name.StartsWith("LCPB") ? sensor is LCPBBase : sensor is XCRX_Base, item.Name);
                Assert.False(sensor.IsConnected);
            }
        }

        [Fact]
        public void LiveChart_KeepsTheNewestItemsInOrder_AndClears()
        {
            var chart = new UcLiveChartViewModel<Item>();
            var data = (RealTimeDataCollection<Item>)chart.DataSource;
            var events = new List<NotifyCollectionChangedEventArgs>();
            data.CollectionChanged += (s, e) => events.Add(e);
            bool cleared = false;
            chart.ClearDataSourceEvent += () => cleared = true;

            // MaxCount + 1 items with counts 0 to MaxCount go in, and the last one pushes out the
            // oldest. The collection ends with counts 1 to MaxCount, after MaxCount + 1 Add events
            // and one Remove at index 0.
            for (int i = 0; i <= chart.MaxCount; i++)
            {
                chart.UpdateChartData(new Item(i));
            }

            Assert.Equal(chart.MaxCount, data.Count);
            Assert.Equal(1, data[0].Count);
            Assert.Equal(chart.MaxCount, data[^1].Count);
            Assert.Equal(chart.MaxCount + 1, events.Count(e => e.Action == NotifyCollectionChangedAction.Add));
            var removed = Assert.Single(events, e => e.Action == NotifyCollectionChangedAction.Remove);
            Assert.Equal(0, removed.OldStartingIndex);
            Assert.Equal(0, ((Item)Assert.Single(removed.OldItems)).Count);

            events.Clear();
            // A bulk update of 2500 items in descending order is expected to arrive sorted
            // ascending and cut to the newest MaxCount; with MaxCount 2000 that keeps counts 500
            // through 2499. It raises a single Reset followed by one Add that carries all the kept
            // items.
            chart.UpdateChartData(Enumerable.Range(0, 2500).Reverse().Select(i => new Item(i)).ToList());

            Assert.Equal(Enumerable.Range(500, chart.MaxCount), data.Select(c => c.Count));
            Assert.Equal([NotifyCollectionChangedAction.Reset, NotifyCollectionChangedAction.Add], events.Select(e => e.Action));
            Assert.Equal(chart.MaxCount, events[1].NewItems.Count);

            // ClearData empties the collection and also raises ClearDataSourceEvent.
            chart.ClearData.Execute(null);

            Assert.Empty(data);
            Assert.True(cleared);
        }

        private sealed class Item(int count) : ISensorMeasurementItem
        {
            public DateTime TimeStamp { get; } = DateTime.Now;
            /// <summary>
            /// TS follows the count in milliseconds, so ordering by TS is the same as ordering by
            /// count.
            /// </summary>
            public TimeSpan TS { get; } = TimeSpan.FromMilliseconds(count);
            public int TsDiff => 0;
            public int Count { get; } = count;
        }

        private sealed class Test_Sensor : ISensor
        {
            public int SensorNo => 0;
            public static InterfaceVoltage InterfaceVoltage => InterfaceVoltage.V5_0;
            public static TransmissionType TransmissionType => TransmissionType.OneWire;

            /// <summary>
            /// Returns no sensor; the stub is used only for the display name check.
            /// </summary>
            public IConnect CreateSensor(int sensorNo) => null;
        }
    }
}
