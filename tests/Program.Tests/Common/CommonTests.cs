/*
 * Checks the text the LCPB and XCRX result formatters write for tables and test-suite files, and
 * how FileWriter appends, clears and creates its folder. Both formatter tests share one fixed time
 * and one elapsed span, so each expected row can be written out in full.
 */
using Common;
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;

namespace Program.Tests.Common
{
    public class CommonTests
    {
        private static readonly DateTime Time = new(2024, 5, 6, 7, 8, 10, 510);
        /// <summary>
        /// One day, 2 h, 3 min, 4 s and 500 ms. Tables print it as 1.02:03:04.500 and test-suite
        /// rows as total milliseconds: 86400000 + 7200000 + 180000 + 4000 + 500 = 93784500.
        /// </summary>
        private static readonly TimeSpan Elapsed = new(1, 2, 3, 4, 500);

        [Fact]
        public void LcpbFormatters_WriteHeaderAndRow()
        {
            var value = new LCPB_OutputValue(5, 6, 7, 8);

            // CapFill25 gets raw and compensated columns for both capaTEC2 and capaTEC4, and the
            // row fills them with the four constructor values, in order, after the temperature.
            Assert.Equal("Time\tTimestamp\tTemperature\tcapaTEC2 Raw\tcapaTEC2 Compensated\tcapaTEC4 Raw\tcapaTEC4 Compensated", LCPBResultFormatter.GetTableHeader(SensorType.CapFill25));
            Assert.Equal("06.05.2024 07:08:10.510\t1.02:03:04.500\t21.5\t5\t6\t7\t8", LCPBResultFormatter.FormatOutputValue(Time, Elapsed, value, 21.5));
            Assert.StartsWith("Time(ms)\tTemperature\tcapaTEC2 Raw", LCPBResultTsFormatter.GetTestSuiteTableHeader(SensorType.Custom));
            Assert.Equal("93784500\t21.5\t5\t6\t7\t8", LCPBResultTsFormatter.FormatOutputValueToTestSuite(Elapsed, value, 21.5));
            string metaData = LCPBResultTsFormatter.GetTestSuiteMetaData_CS(200, SensorType.CapFill96);
            Assert.Contains("*\tName: CapFill96\r\n", metaData);
            Assert.Contains("*\tTrigger: Timer, 200ms", metaData);
            // QCRA is handled by the XCRX formatters, not the LCPB one, so there is no header for
            // it here.
            Assert.Throws<NotImplementedException>(() => LCPBResultFormatter.GetTableHeader(SensorType.QCRA));
        }

        [Fact]
        public void XcrxFormatters_WriteHeaderAndRow()
        {
            // Unlike the LCPB row, the XCRX row takes its temperature from the value itself and
            // prints it before capacitive and resistance.
            var value = new XCRX_OutputValue(12345, 123, 21.5f);

            Assert.Equal("Time\tTimestamp\tTemperature\tCapacitive\tResistance", XCRXResultFormatter.GetTableHeader(SensorType.LCRX));
            Assert.Equal("06.05.2024 07:08:10.510\t1.02:03:04.500\t21.5\t12345\t123", XCRXResultFormatter.FormatOutputValue(Time, Elapsed, value));
            Assert.Equal("Time(ms)\tTemperature\tCapacitive\tResistance", XCRXResultTsFormatter.GetTestSuiteTableHeader(SensorType.LCRX));
            Assert.Contains("*\tName: QCRA; 123456\r\n", XCRXResultTsFormatter.GetTestSuiteMetaData("SI1", "COM3", 200, "123456", SensorType.QCRA));
            Assert.Equal("93784500\t21.5\t12345\t123", XCRXResultTsFormatter.FormatOutputValueToTestSuite(Elapsed, value));
            Assert.Throws<NotImplementedException>(() => XCRXResultTsFormatter.GetTestSuiteTableHeader(SensorType.CapFill96));
        }

        [Fact]
        public void FileWriter_AppendsLines_ClearsAndCreatesTheFolder()
        {
            // Each run gets a fresh folder. The file lies two levels below it, in folders that do
            // not exist yet, so the constructor has to create them.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string file = Path.Combine(folder, "sub", "log.txt");
            try
            {
                using (var writer = new FileWriter(file))
                {
                    writer.AppendAllTextToFile("a");
                    writer.AppendAllTextToFile("b");
                    Assert.Equal(new[] { "a", "b" }, File.ReadAllLines(file));
                    // Clearing drops the earlier lines, so after disposal only the later c
                    // remains.
                    writer.ClearFile();
                    writer.AppendAllTextToFile("c");
                }
                Assert.Equal(new[] { "c" }, File.ReadAllLines(file));
                Assert.Throws<ArgumentNullException>(() => new FileWriter(""));
                // A path that names an existing folder cannot be opened as a file.
                Assert.Throws<UnauthorizedAccessException>(() => new FileWriter(folder));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
