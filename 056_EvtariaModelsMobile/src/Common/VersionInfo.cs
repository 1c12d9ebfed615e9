/*
 * Holds a version, a revision and a build, each as a string, plus a set of EAFeatures flags, and
 * orders or matches instances by those three parts. CompareTo compares Version, then Revision,
 * then Build, and stops at the first difference. ComparePart chooses numeric or text comparison
 * for each pair. Features is serialized but plays no part in ordering or equality.
 */
using System;
using Newtonsoft.Json;

namespace Evtaria.Models.Mobile.Common
{
    /// <summary>
    /// The parts are kept as strings; numeric parts compare as numbers, so "9" sorts before "10".
    /// </summary>
    [JsonObject]
    public class VersionInfo : IComparable, IEquatable<VersionInfo>
    {
        #region JsonPropertyNames

        [Serializable]
        public class JsonPropertyNames
        {
            public const string Build = "Build";
            public const string Revision = "Revision";
            public const string Version = "Version";
            public const string Features = "Features";
        }

        #endregion

        #region Attributes

        [JsonProperty(JsonPropertyNames.Build)]
        public string Build { get; set; }

        [JsonProperty(JsonPropertyNames.Revision)]
        public string Revision { get; set; }

        [JsonProperty(JsonPropertyNames.Version)]
        public string Version { get; set; }

        [JsonProperty(JsonPropertyNames.Features)]
        public EAFeatures Features { get; set; }

        #endregion
        #region Construction

        public VersionInfo()
        {
        }

        /// <summary>
        /// Sets all four members without checking any part, so null parts are stored as given.
        /// </summary>
        public VersionInfo(string version, string revision, string build, EAFeatures features)
        {
            Version = version;
            Revision = revision;
            Build = build;
            Features = features;
        }

        #endregion
        #region IComparable

        /// <summary>
        /// A null or non-VersionInfo argument returns 1, which sorts this instance after it.
        /// Example: Version "2" and Revision "9" against "2" and "10" gives 0 for the versions,
        /// then -1 for the revisions, so the result is -1.
        /// </summary>
        public int CompareTo(Object obj)
        {
            var other = obj as VersionInfo;
            if (other == null)
                return 1;
            
            var versionCompare = ComparePart(Version, other.Version);
            if (versionCompare != 0)
                return versionCompare;

            var revisionCompare = ComparePart(Revision, other.Revision);
            if (revisionCompare != 0)
                return revisionCompare;

            return ComparePart(Build, other.Build);
        }

        /// <summary>
        /// Two numeric parts compare as numbers; any other pair compares as text.
        /// </summary>
        private static int ComparePart(string part, string otherPart)
        {
            // Both sides must parse for numeric order; "10" against "9a" falls back to text order,
            // where "10" comes first. A null part throws NullReferenceException at CompareTo,
            // while a null otherPart makes the result 1.
            int number, otherNumber;
            if (int.TryParse(part, out number) && int.TryParse(otherPart, out otherNumber))
                return number.CompareTo(otherNumber);

            return part.CompareTo(otherPart);
        }

        #endregion
        #region IEquatable<VersionInfo>

        /// <summary>
        /// Compares the three parts as exact strings, so "09" and "9" are unequal here even though
        /// CompareTo returns 0 for them. A null part on this instance throws.
        /// </summary>
        public bool Equals(VersionInfo other)
        {
            if (other == null)
                return false;
            
            return Version.Equals(other.Version)
                && Revision.Equals(other.Revision)
                && Build.Equals(other.Build);
        }

        #endregion
    }
}
