/*
 * Selects which calibration data set, factory or customer, an LCPB calibration call targets.
 */
namespace ControlSoftware.Models.LCPB;

public enum CalibrationType
{
    Factory,
    Customer
}
