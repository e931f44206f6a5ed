/*
 * Holds the current LCPB measurement item for display and whether its debug fields are shown.
 */
using ControlSoftware.Models.LCPB;
using DevExpress.Mvvm;
using System.Windows;

namespace ControlSoftware.ViewModels.LCPB;

public class LCPBMeasurementValuesViewModel : ViewModelBase
{
    public LCPB_MeasurementItem DataViewModel
    {
        get => GetValue<LCPB_MeasurementItem>();
        set => SetValue(value);
    }

    public Visibility DebugVisibility
    {
        get => GetValue<Visibility>();
        set => SetValue(value);
    }

    public LCPBMeasurementValuesViewModel()
    {

    }

    /// <summary>
    /// The parameterless constructor leaves DebugVisibility at the enum default, which is Visible,
    /// whereas this one hides the fields when isDebug is false.
    /// </summary>
    public LCPBMeasurementValuesViewModel(bool isDebug)
    {
        DebugVisibility = isDebug ? Visibility.Visible : Visibility.Hidden;
        RaisePropertiesChanged(nameof(DebugVisibility));
    }
}
