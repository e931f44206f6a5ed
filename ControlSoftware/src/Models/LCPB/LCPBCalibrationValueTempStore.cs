/*
 * Keeps calibration models per sensor number and calibration type in one JSON-serialized
 * dictionary stored in the LCPBCalibrationValueTempStore application setting. Every method
 * re-reads the setting into the static dictionary before using it. Changes are serialized and
 * written back into the setting. Errors are swallowed and, where there is a return value, reported
 * as null.
 */
using ControlSoftware.Properties;
using GALLANIX.Framework.Communication20.Interface;
using Newtonsoft.Json;

namespace ControlSoftware.Models.LCPB;

internal static class LCPBCalibrationValueTempStore
{
    private static Dictionary<string, LCPB_CalibrationModel> _calibrationModels = new();

    /// <summary>
    /// Enum values format as their names, so sensor 3 with Factory gives "3_Factory".
    /// </summary>
    private static string KeyBuilder(int sensorNo, CalibrationType calibrationType)
    {
        return $"{sensorNo}_{calibrationType}";
    }

    /// <summary>
    /// Returns null when the setting is empty, the key is absent or the JSON cannot be read; a
    /// successful read also replaces the static dictionary.
    /// </summary>
    public static LCPB_CalibrationModel? GetByKey(int sensorNo, CalibrationType calibrationType)
    {
        try
        {
            var jsonIn = Settings.Default.LCPBCalibrationValueTempStore;

            var key = KeyBuilder(sensorNo, calibrationType);

            if (!string.IsNullOrEmpty(jsonIn))
            {
                _calibrationModels = JsonConvert.DeserializeObject<Dictionary<string, LCPB_CalibrationModel>>(jsonIn) ?? new Dictionary<string, LCPB_CalibrationModel>();
                if (_calibrationModels.ContainsKey(key))
                {
                    return _calibrationModels[key];
                }
            }

            return null;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// A stored model wins over the one passed in; if nothing is stored, the given model is saved
    /// and returned, or null if it is null.
    /// </summary>
    public static LCPB_CalibrationModel? GetOrAdd(int sensorNo, CalibrationType calibrationType, LCPB_CalibrationModel calibrationModel)
    {
        var cachedCalibrationModel = GetByKey(sensorNo, calibrationType);
        if (cachedCalibrationModel != null)
            return cachedCalibrationModel;
        else
        {
            return AddOrUpdate(sensorNo, calibrationType, calibrationModel);
        }
    }

    public static LCPB_CalibrationModel? AddOrUpdate(int sensorNo, CalibrationType calibrationType, LCPB_CalibrationModel calibrationModel)
    {
        if (calibrationModel == null)
        {
            return null;
        }

        try
        {
            var jsonIn = Settings.Default.LCPBCalibrationValueTempStore;

            var key = KeyBuilder(sensorNo, calibrationType);

            // With an empty setting the in-memory dictionary is used as is, so entries kept from
            // earlier calls in this process are written along with the new one.
            if (string.IsNullOrEmpty(jsonIn))
            {
                if (_calibrationModels.ContainsKey(key))
                    _calibrationModels[key] = calibrationModel;
                else
                    _calibrationModels.Add(key, calibrationModel);

                var jsonTmp = JsonConvert.SerializeObject(_calibrationModels);

                Settings.Default.LCPBCalibrationValueTempStore = jsonTmp;
            }
            else
            {
                _calibrationModels = JsonConvert.DeserializeObject<Dictionary<string, LCPB_CalibrationModel>>(jsonIn) ?? new Dictionary<string, LCPB_CalibrationModel>();

                if (_calibrationModels.ContainsKey(key))
                    _calibrationModels[key] = calibrationModel;
                else
                    _calibrationModels.Add(key, calibrationModel);

                var jsonTmp = JsonConvert.SerializeObject(_calibrationModels);

                Settings.Default.LCPBCalibrationValueTempStore = jsonTmp;
            }

            return calibrationModel;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Does nothing when the setting is empty; otherwise the setting is rewritten even if the key
    /// was not present.
    /// </summary>
    public static void DeleteByKey(int sensorNo, CalibrationType calibrationType)
    {
        try
        {
            var jsonIn = Settings.Default.LCPBCalibrationValueTempStore;

            var key = KeyBuilder(sensorNo, calibrationType);

            if (!string.IsNullOrEmpty(jsonIn))
            {
                _calibrationModels = JsonConvert.DeserializeObject<Dictionary<string, LCPB_CalibrationModel>>(jsonIn) ?? new Dictionary<string, LCPB_CalibrationModel>();
                if (_calibrationModels.ContainsKey(key))
                {
                  _calibrationModels.Remove(key);
                }

                var jsonTmp = JsonConvert.SerializeObject(_calibrationModels);

                Settings.Default.LCPBCalibrationValueTempStore = jsonTmp;
            }
        }
        catch
        {
        }
    }
}
