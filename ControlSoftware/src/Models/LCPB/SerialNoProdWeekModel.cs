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

    public static SerialNoProdWeekModel FromGALLANIXSerialNoProdWeek(SerialNoProdWeek SerialNoProdWeek)
    {
        var SerialNoProdWeekModel = new SerialNoProdWeekModel();

        SerialNoProdWeekModel.SerialNo = SerialNoProdWeek.SerialNo;
        SerialNoProdWeekModel.ProdWeek = SerialNoProdWeek.ProdWeek;
        SerialNoProdWeekModel.ProdYear = SerialNoProdWeek.ProdYear;

        return SerialNoProdWeekModel;
    }

    public static SerialNoProdWeek ToGALLANIXSerialNoProdWeek(SerialNoProdWeekModel SerialNoProdWeekModel)
    {
        SerialNoProdWeek SerialNoProdWeek = new SerialNoProdWeek(Convert.ToInt32(SerialNoProdWeekModel.SerialNo), Convert.ToInt32(SerialNoProdWeekModel.ProdYear), Convert.ToInt32(SerialNoProdWeekModel.ProdWeek));
        return SerialNoProdWeek;
    }
}
