/*
 * Bindable text form of a sensor's serial number, production week and production year for editing.
 * FromGALLANIXSerialNoProdWeek copies the library values into the string properties, and
 * ToGALLANIXSerialNoProdWeek parses them back into integers.
 */
using DevExpress.Mvvm;
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;
using System;

namespace ControlSoftware.Models.LCPB;

public class SerialNoProdWeekModel : BindableBase
{
    public string SerialNo
    {
        get { return GetValue<string>(); }
        set { SetValue(value); }
    }
    public string ProdWeek
    {
        get { return GetValue<string>(); }
        set { SetValue(value); }
    }
    public string ProdYear
    {
        get { return GetValue<string>(); }
        set { SetValue(value); }
    }

    public static SerialNoProdWeekModel FromGALLANIXSerialNoProdWeek(SerialNoProdWeek serialNoProdWeek)
    {
        var serialNoProdWeekModel = new SerialNoProdWeekModel();

        serialNoProdWeekModel.SerialNo = serialNoProdWeek.SerialNo;
        serialNoProdWeekModel.ProdWeek = serialNoProdWeek.ProdWeek;
        serialNoProdWeekModel.ProdYear = serialNoProdWeek.ProdYear;

        return serialNoProdWeekModel;
    }

    public static SerialNoProdWeek ToGALLANIXSerialNoProdWeek(SerialNoProdWeekModel serialNoProdWeekModel)
    {
        // Convert.ToInt32 returns 0 for a null string and throws FormatException for non-numeric
        // text or OverflowException beyond the int range. The constructor takes the year before
        // the week, which differs from the property order.
        SerialNoProdWeek serialNoProdWeek = new SerialNoProdWeek(Convert.ToInt32(serialNoProdWeekModel.SerialNo), Convert.ToInt32(serialNoProdWeekModel.ProdYear), Convert.ToInt32(serialNoProdWeekModel.ProdWeek));
        return serialNoProdWeek;
    }
}
