/*
 * Validates a serial number, production year and production week and stores each as zero-padded
 * text. A serial above 999999, a week above 53 or a year above 99 throws
 * ArgumentOutOfRangeException naming that parameter. The padding gives fixed widths, so (42, 7, 3)
 * becomes SerialNo "000042", ProdYear "07" and ProdWeek "03".
 */
using System;

namespace GALLANIX.Framework.Communication20.Protocol.ES2P.Models
{
    public class SerialNoProdWeek
    {
        public string SerialNo { get; }
        public string ProdWeek { get; }
        public string ProdYear { get; }
        public SerialNoProdWeek(int serialNo, int prodYear, int prodWeek)
        {
            if (serialNo > 999999)
            {
                throw new ArgumentOutOfRangeException("serialNo", "SerialNo must be between 1 and 999999");
            }
            if (prodWeek > 53)
            {
                throw new ArgumentOutOfRangeException("prodWeek", "ProdWeek must be between 1 and 53");
            }
            if (prodYear > 99)
            {
                throw new ArgumentOutOfRangeException("prodYear", "ProdYear must be between 1 and 99");
            }
            SerialNo = string.Format("{0:000000}", serialNo);
            ProdWeek = string.Format("{0:00}", prodWeek);
            ProdYear = string.Format("{0:00}", prodYear);
        }
        public override string ToString()
        {
            return "SerialNo: " + SerialNo + "; ProdYear: " + ProdYear + "; ProdWeek: " + ProdWeek;
        }
    }
}
