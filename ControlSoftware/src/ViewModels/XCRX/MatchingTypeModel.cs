/*
 * Pairs a MatchingType value with a display name, which defaults to empty.
 */
namespace ControlSoftware.ViewModels.XCRX
{
    public class MatchingTypeModel
    {
        public MatchingType MatchingType { get; set; }
        public string Name { get; set; } = string.Empty;
        public MatchingTypeModel()
        { }
    }
}
