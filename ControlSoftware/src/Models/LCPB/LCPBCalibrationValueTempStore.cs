using ControlSoftware.Properties;
using GALLANIX.Framework.Communication20.Interface;
using Newtonsoft.Json;

namespace ControlSoftware.Models.LCPB;

internal static class LCPBCalibrationValueTempStore
{
    private static Dictionary<string, LCPB_CalibrationModel> _test = new();

    private static string KeyBuilder(int sensorNo, CalibrationType calibrationType)
    {
        return $"{sensorNo}_{calibrationType}";
    }

    public static LCPB_CalibrationModel? GetByKey(int sensorNo, CalibrationType calibrationType)
    {
        try
        {
            var jsonIn = Settings.Default.LCPBCalibrationValueTempStore;

            var key = KeyBuilder(sensorNo, calibrationType);

            if (!string.IsNullOrEmpty(jsonIn))
            {
                _test = JsonConvert.DeserializeObject<Dictionary<string, LCPB_CalibrationModel>>(jsonIn) ?? new Dictionary<string, LCPB_CalibrationModel>();
                if (_test.ContainsKey(key))
                {
                    return _test[key];
                }
            }

            return null;
        }
        catch
        {
            return null;
        }
    }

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

            if (string.IsNullOrEmpty(jsonIn))
            {
                if (_test.ContainsKey(key))
                    _test[key] = calibrationModel;
                else
                    _test.Add(key, calibrationModel);

                var jsonTmp = JsonConvert.SerializeObject(_test);

                Settings.Default.LCPBCalibrationValueTempStore = jsonTmp;
            }
            else
            {
                _test = JsonConvert.DeserializeObject<Dictionary<string, LCPB_CalibrationModel>>(jsonIn) ?? new Dictionary<string, LCPB_CalibrationModel>();

                if (_test.ContainsKey(key))
                    _test[key] = calibrationModel;
                else
                    _test.Add(key, calibrationModel);

                var jsonTmp = JsonConvert.SerializeObject(_test);

                Settings.Default.LCPBCalibrationValueTempStore = jsonTmp;
            }

            return calibrationModel;
        }
        catch
        {
            return null;
        }
    }

    public static void DeleteByKey(int sensorNo, CalibrationType calibrationType)
    {
        try
        {
            var jsonIn = Settings.Default.LCPBCalibrationValueTempStore;

            var key = KeyBuilder(sensorNo, calibrationType);

            if (!string.IsNullOrEmpty(jsonIn))
            {
                _test = JsonConvert.DeserializeObject<Dictionary<string, LCPB_CalibrationModel>>(jsonIn) ?? new Dictionary<string, LCPB_CalibrationModel>();
                if (_test.ContainsKey(key))
                {
                  _test.Remove(key);
                }

                var jsonTmp = JsonConvert.SerializeObject(_test);

                Settings.Default.LCPBCalibrationValueTempStore = jsonTmp;
            }
        }
        catch
        {
        }
    }
}
