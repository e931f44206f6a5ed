/*
 * Keeps application settings in a JSON file in a folder under the user's temp directory and
 * mirrors them in memory. The constructor writes a defaults file if none exists, merges in any
 * default keys the file lacks, and then loads the result. If any of these steps throws, it falls
 * back to in-memory defaults. Every save or reset changes the in-memory model and rewrites the
 * whole file. Readers get the stored value only for entries marked as changed, and the default
 * otherwise.
 */
using ControlSoftware.ViewModels;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.Reflection;

namespace ControlSoftware.Helper.Settings
{
    public class SettingsService : ISettingsService
    {
        private const string SettingsFileName = "ControlSoftwareSettings.json";

        public ReadOnlyDictionary<SettingsKey, SettingsModelItem> SettingsItems => settingsModel.SettingsItems.AsReadOnly();

        public string SettingsFilePath => Path.Combine(tempPath, SettingsFileName);

        /// <summary>
        /// Orders file reads and writes made through this instance; the lock belongs to one
        /// instance, so two services would not exclude each other.
        /// </summary>
        private object lockFile = new();

        /// <summary>
        /// Folder under the temp directory named after the executing assembly, or "ControlSoftware"
        /// if the name is null; both the settings file and the default log path live here.
        /// </summary>
        private string tempPath = Path.Combine(Path.GetTempPath(), Assembly.GetExecutingAssembly().GetName().Name ?? "ControlSoftware");

        private SettingsModel settingsModel = new();

        public SettingsService()
        {
            try
            {
                // Order matters: CheckForNewKeys reads the file and throws if it is absent, and
                // loading last puts any newly added keys into the model.
                this.CheckIfSettingsFileExists();
                this.CheckForNewKeys();
                settingsModel = this.LoadSettings();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                settingsModel = new SettingsModel { SettingsItems = this.DefaultSettings() };
            }
        }

        private Dictionary<SettingsKey, SettingsModelItem> DefaultSettings()
        {
            Dictionary<SettingsKey, SettingsModelItem> settingsItems = [];

            // Only three keys get a default entry; any other SettingsKey value gets none, so
            // lookups for it return an empty string.
            SettingsKey[] keys = (SettingsKey[])Enum.GetValues(typeof(SettingsKey));

            foreach (SettingsKey key in keys)
            {
                // PATH
                if (key == SettingsKey.ViewModelLogPath)
                {
                    // For example, with temp folder T and assembly name A, the default log path is
                    // T/A/ViewModelLogPath.
                    string defaultValue = Path.Combine(tempPath, key.ToString());
                    settingsItems.Add(key, new SettingsModelItem { DefaultValue = defaultValue, Value = defaultValue, SettingsItemState = SettingsItemState.Default });
                }

                if (key == SettingsKey.ViewModelLoggingMode)
                {
                    // Stored as text and read back through GetIntValue; "1" maps to
                    // ViewModelLoggingMode.Development.
                    string defaultValue = "1"; //Development
                    settingsItems.Add(key, new SettingsModelItem { DefaultValue = defaultValue, Value = defaultValue, SettingsItemState = SettingsItemState.Default });
                }
                if (key == SettingsKey.QCRACatFountainLabJack)
                {
                    string defaultValue = "NORMALLY_OFF:FIO4;NORMALLY_ON:";
                    settingsItems.Add(key, new SettingsModelItem { DefaultValue = defaultValue, Value = defaultValue, SettingsItemState = SettingsItemState.Default });
                }
            }

            return settingsItems;
        }

        private void CheckIfSettingsFileExists()
        {
            if (false == File.Exists(SettingsFilePath))
                this.InitializeSettings();
        }

        private void InitializeSettings()
        {
            SettingsModel defaultSettingModel = new();
            defaultSettingModel.SettingsItems = [];

            foreach (KeyValuePair<SettingsKey, SettingsModelItem> item in this.DefaultSettings())
            {
                defaultSettingModel.SettingsItems.Add(item.Key, item.Value);
            }

            string json = JsonConvert.SerializeObject(defaultSettingModel);

            lock (this.lockFile)
            {
                // Creates the folder first, because WriteAllText does not create missing
                // directories.
                Directory.CreateDirectory(this.tempPath);
                File.WriteAllText(this.SettingsFilePath, json);
            }
        }

        private SettingsModel LoadSettings()
        {
            lock (this.lockFile)
            {
                return JsonConvert.DeserializeObject<SettingsModel>(File.ReadAllText(this.SettingsFilePath)) ?? new SettingsModel();
            }
        }

        private void CheckForNewKeys()
        {
            lock (this.lockFile)
            {
                SettingsModel savedSettingModel = JsonConvert.DeserializeObject<SettingsModel>(File.ReadAllText(this.SettingsFilePath)) ?? new SettingsModel();

                foreach (KeyValuePair<SettingsKey, SettingsModelItem> item in this.DefaultSettings())
                {
                    // Saved entries keep their values and only absent keys get their default; the
                    // file is rewritten even when nothing was added.
                    if (!savedSettingModel.SettingsItems.ContainsKey(item.Key))
                        savedSettingModel.SettingsItems.Add(item.Key, item.Value);
                }

                File.WriteAllText(this.SettingsFilePath, JsonConvert.SerializeObject(savedSettingModel));
            }
        }

        public SettingsItemViewModel? SaveSettings(SettingsKey key, string value)
        {
            if (settingsModel.SettingsItems.ContainsKey(key))
            {
                settingsModel.SettingsItems[key].Value = value;
                // Marking the entry Changed is what makes GetStringValue return this value instead
                // of the default.
                settingsModel.SettingsItems[key].SettingsItemState = SettingsItemState.Changed;

                lock (this.lockFile)
                {
                    string json = JsonConvert.SerializeObject(settingsModel);
                    File.WriteAllText(this.SettingsFilePath, json);
                }

                // An unknown key returns null and nothing is written; otherwise the returned view
                // model holds the same item instance that the model holds.
                return new SettingsItemViewModel { Key = key, Value = settingsModel.SettingsItems[key] };
            }
            return null;
        }

        public void ResetSettings()
        {
            // Discards every stored value; the fresh default entries have state Default, so the
            // getters return defaults afterwards.
            settingsModel = new SettingsModel
            {
                SettingsItems = []
            };

            foreach (KeyValuePair<SettingsKey, SettingsModelItem> item in this.DefaultSettings())
            {
                settingsModel.SettingsItems.Add(item.Key, item.Value);
            }

            lock (this.lockFile)
            {
                string json = JsonConvert.SerializeObject(settingsModel);
                File.WriteAllText(this.SettingsFilePath, json);
            }
        }

        public SettingsItemViewModel? ResetSettings(SettingsKey key)
        {
            if (settingsModel.SettingsItems.ContainsKey(key))
            {
                var settingsItems = DefaultSettings();
                // Replaces the entry with a newly built default item, which resets its state to
                // Default.
                settingsModel.SettingsItems[key] = settingsItems[key];

                lock(this.lockFile)
                {
                    string json = JsonConvert.SerializeObject(settingsModel);
                    File.WriteAllText(this.SettingsFilePath, json);
                }

                return new SettingsItemViewModel { Key = key, Value = settingsModel.SettingsItems[key] };
            }
            return null;
        }

        public string GetStringValue(SettingsKey key)
        {
            if (settingsModel.SettingsItems.TryGetValue(key, out SettingsModelItem? value))
            {
                // A null or empty Value falls back to the default even when the entry is marked
                // Changed; for example, Value "" with state Changed returns DefaultValue.
                if (value.SettingsItemState != SettingsItemState.Default && !string.IsNullOrEmpty(value.Value))
                    return value.Value;

                return value.DefaultValue;

            }

            return string.Empty;
        }

        public bool GetBoolValue(SettingsKey key)
        {
            // The comparison is case-sensitive: only the exact text "true" counts, so "True" gives
            // false.
            return GetStringValue(key) == "true";
        }

        public int GetIntValue(SettingsKey key)
        {
            string intVal = GetStringValue(key);
            // Missing keys and unparsable text both give 0; for example, "12" gives 12 and "abc"
            // gives 0.
            if (int.TryParse(intVal, out int i))
                return i;
            else
                return 0;
        }

    }
}
