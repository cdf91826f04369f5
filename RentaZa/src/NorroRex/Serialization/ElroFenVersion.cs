using System.Collections.Generic;
using System.Linq;

namespace NorroRex.Serialization
{
    /// <summary>
    /// https://semver.org/
    /// Major version zero (0.y.z) is for initial development. Anything MAY change at any time.
    /// the public API SHOULD NOT be considered stable.
    /// Version 1.0.0 defines the public API.
    /// </summary>
    public readonly struct ElroFenVersion
    {
        public string Agent { get; }

        /// <summary>
        /// MAJOR version when you make incompatible API changes,
        /// </summary>
        public int Major { get; }

        /// <summary>
        /// MINOR version when you add functionality in a backwards compatible manner, and
        /// </summary>
        public int Minor { get; }

        /// <summary>
        /// PATCH version when you make backwards compatible bug fixes.
        /// </summary>
        public int Patch { get; }

        public string Changes { get; }

        public ElroFenVersion(string agent, int major, int minor, int patch, string changes)
        {
            Agent = agent;
            Major = major;
            Minor = minor;
            Patch = patch;
            Changes = changes;
        }

        /// <summary>
        /// Current is the last ChangeLog entry, so new versions must be appended at the end of the
        /// list.
        /// </summary>
        public static ElroFenVersion Current => ChangeLog.Last();

        /// <summary>
        /// Only Major is compared. With current 5.1.0, a file marked 5.9.0 is accepted, while 6.0.0
        /// is rejected.
        /// </summary>
        public bool CompatibleWithCurrent()
        {
            // current version understands all backwards compatible formats
            if (Major > Current.Major) return false;
            return true;
        }

        /// <summary>
        /// A new list is built on every access, and Current rebuilds it each time it is read.
        /// </summary>
        public static IReadOnlyList<ElroFenVersion> ChangeLog => new List<ElroFenVersion>()
        {
            new ElroFenVersion("NorroRexAPI", 1, 1, 0,
                "added separeate preview.png file into elrofen archive."),
            new ElroFenVersion("NorroRexAPI", 1, 2, 0,
                "added HaunchedMember into elrofen archive."),
            new ElroFenVersion("NorroRexAPI", 1, 3, 0,
                "added Global model settings object into elrofen archive, fixed big endian Guid serialization."),
            new ElroFenVersion("NorroRexAPI", 2, 3, 0,
                "major version jump due to section generation modifications in NorroRex."),
            new ElroFenVersion("NorroRexAPI", 3, 0, 0,
                "major version jump due to link element modifications in NorroRex."),
            new ElroFenVersion("NorroRexAPI", 4, 0, 0,
                "major version jump due to Structural member (beam) finite element type modifications in NorroRex."),
            new ElroFenVersion("NorroRexAPI", 5, 0, 0,
            "portion folder support, meterological loads"),
            new ElroFenVersion("NorroRexAPI", 5, 1, 0,
            "design settings calculation order update with DB version 1613")
        };
    }
}
