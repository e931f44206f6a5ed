/*
 * Selects which version parts to use; the numbering does not follow level of detail.
 */
namespace GALLANIX.Framework.Communication20.Protocol.ES2P.Models
{
    public enum VersionVersion
    {
        MajorMinorRevisionBuild = 0,
        MajorMinorRevision = 1,
        Major = 2,
        MajorMinor = 3,
        Minor = 4,
    }
}
