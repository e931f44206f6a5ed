/*
 * Contract for writing a list of measurement items to a file, either as Excel or CSV together with
 * date, operator and description text, or as a test suite tagged with sensor type and sample rate.
 */
using System.Collections.Generic;
using GALLANIX.Framework.Communication20.Protocol.ES2P;

namespace ControlSoftware.Models.Helper;

public interface IMeasurementLogger<TMeasurementItem>
{
    void CreateExcel(string fileName, string dateTime, string logOperator, string logDescription, List<TMeasurementItem> data);
    void CreateCsv(string fileName, string dateTime, string logOperator, string logDescription, List<TMeasurementItem> data);
    void CreateTestSuite(SensorType sensorType, int sampleRate, string fileName, List<TMeasurementItem> data);
}
