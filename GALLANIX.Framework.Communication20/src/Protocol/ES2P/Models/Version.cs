/*
 * Represents a version of up to four text parts, each starting as "NA", plus a validity flag. Only
 * the Create factories produce valid versions: each joins the given parts and accepts them only if
 * every character is a letter or digit, otherwise it returns a fresh invalid Version. GetVersion
 * formats the requested subset of parts and returns "NA" for any invalid version, while ToString
 * always joins all four parts.
 */
using System.Linq;

namespace GALLANIX.Framework.Communication20.Protocol.ES2P.Models
{
    public class Version
    {
        public bool IsValid { get; private set; } = false;
        public string Major { get; private set; } = "NA";
        public string Minor { get; private set; } = "NA";
        public string Revision { get; private set; } = "NA";
        public string Build { get; private set; } = "NA";

        public Version()
        {
        }

        private Version(string major)
            : this()
        {
            Major = major;
        }

        private Version(string major, string minor, string revision)
            : this(major)
        {
            Minor = minor;
            Revision = revision;
        }

        private Version(string major, string minor, string revision, string build)
            : this(major, minor, revision)
        {
            Build = build;
        }

        public static Version Create(string major)
        {
            // "1a" passes, while "1.2" or "v-3" fails on the dot or hyphen; a null major throws
            // from All.
            if (!major.All(c => char.IsLetterOrDigit(c)))
            {
                return new Version();
            }
            else
            {
                // Minor, Revision and Build keep their "NA" defaults, so GetVersion(MajorMinor) on
                // Create("4") gives "4.NA".
                return new Version(major)
                {
                    IsValid = true,
                };
            }
        }
        public static Version Create(string major, string minor, string revision)
        {
            // Null parts concatenate as empty text, so only the characters actually present are
            // checked; ("2", "0", "x!") fails on '!'.
            if (!(major + minor + revision).All(c => char.IsLetterOrDigit(c)))
            {
                return new Version();
            }
            else
            {
                return new Version(major, minor, revision)
                {
                    IsValid = true,
                };
            }
        }
        public static Version Create(string major, string minor, string revision, string build)
        {
            if (!(major + minor + revision + build).All(c => char.IsLetterOrDigit(c)))
            {
                return new Version();
            }
            else
            {
                return new Version(major, minor, revision, build)
                {
                    IsValid = true,
                };
            }
        }
        /// <summary>
        /// Create("1", "2", "3") with the default format gives "1.2.3.NA", because Build was never
        /// set.
        /// </summary>
        public string GetVersion(VersionVersion versionVersion = VersionVersion.MajorMinorRevisionBuild)
        {
            switch (versionVersion)
            {
                case VersionVersion.MajorMinorRevisionBuild:
                    if (!IsValid)
                    {
                        return "NA";
                    }
                    return Major + "." + Minor + "." + Revision + "." + Build;
                case VersionVersion.MajorMinorRevision:
                    if (!IsValid)
                    {
                        return "NA";
                    }
                    else
                    {
                        return Major + "." + Minor + "." + Revision;
                    }
                case VersionVersion.Major:
                    if (!IsValid)
                    {
                        return "NA";
                    }
                    else
                    {
                        // Major can be null when a three- or four-part Create received a null
                        // major, since concatenation treated it as empty; the call then returns an
                        // empty string.
                        return Major ?? "";
                    }
                case VersionVersion.MajorMinor:
                    if (!IsValid)
                    {
                        return "NA";
                    }
                    return Major + "." + Minor;
                case VersionVersion.Minor:
                    if (!IsValid)
                    {
                        return "NA";
                    }
                    return Minor;
                // Any other enum value returns "NA", even for a valid version.
                default:
                    return "NA";
            }
        }
        /// <summary>
        /// Ignores IsValid, unlike GetVersion, so an invalid version prints "NA.NA.NA.NA".
        /// </summary>
        public override string ToString()
        {
            return Major + "." + Minor + "." + Revision + "." + Build;
        }
    }
}
