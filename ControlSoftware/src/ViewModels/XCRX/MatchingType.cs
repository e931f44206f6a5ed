/*
 * Four matching choices: CandR, CorR, C and R.
 */
namespace ControlSoftware.ViewModels.XCRX;

public enum MatchingType
{
    CandR,
    CorR,
    C,
    R,
}
