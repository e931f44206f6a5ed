namespace GALLANIX.Framework.Communication20.Protocol.ES2P.Models
{
    public enum VersionVersion
    {
        MajorMinorRevisionBuild = 0,
        MajorMinorRevision = 1,
        Major = 2,
        MajorMinor = 3,
        Minor = 4,

        // Names the Control Software uses for the same formats
        MajorMinorBuildRevision = MajorMinorRevisionBuild,
        Full = MajorMinorRevisionBuild,
        WithoutText = MajorMinorRevisionBuild,
        Hex = MajorMinorRevisionBuild,
        PreAmble = MajorMinorRevisionBuild,
        Name = MajorMinorRevisionBuild,
        Major2 = Major,
        HW = Major,
        HardwareOrder = Major,
        PostAmble = Major,
        Id = Major,
    }
}
