/*
 * One point of the waveform built by PwmHelper: the time as text and a level of 0 or 1.
 */
namespace ControlSoftware.Models.LCPB;

public class PwmDataPointModel
{
    public string Argument { get; set; }
    public double Value { get; set; }
}
