/*
 * Page steps for one-point and two-point calibration wizards; the two-point list puts a level
 * timer page before each lower and upper calibration page.
 */
using ControlSoftware.Models.LCPB;
using ControlSoftware.ViewModels.Interfaces;
using GALLANIX.Framework.Communication20.Protocol.ES2P;

namespace ControlSoftware.ViewModels.LCPB;

public enum OnePointPageType
{
    Start,
    Setup,
    Cal,
    CalFin
}

public enum TwoPointPageTypes
{
    LevelTimer1,
    LowerCal,
    LevelTimer2,
    UpperCal,
    CalFin,
}
