// Stand-in for the semver library vendored as Alsanor.Semver: parsing and ordering of semantic versions.
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Alsanor.Semver
{
    /// <summary>
    /// MAJOR.MINOR.PATCH[-PRERELEASE][+BUILD]. Unless strict, a missing minor or patch counts as 0.
    /// </summary>
    public sealed class SemVersion : IComparable<SemVersion>
    {
        private static readonly Regex Pattern = new Regex(
            @"^(?<major>\d+)(\.(?<minor>\d+))?(\.(?<patch>\d+))?(-(?<pre>[0-9A-Za-z\-\.]+))?(\+(?<build>[0-9A-Za-z\-\.]+))?$",
            RegexOptions.CultureInvariant);

        public SemVersion(int major, int minor = 0, int patch = 0, string prerelease = "", string build = "")
        {
            Major = major;
            Minor = minor;
            Patch = patch;
            Prerelease = prerelease ?? string.Empty;
            Build = build ?? string.Empty;
        }

        public int Major { get; private set; }

        public int Minor { get; private set; }

        public int Patch { get; private set; }

        public string Prerelease { get; private set; }

        public string Build { get; private set; }

        public static SemVersion Parse(string version, bool strict = false)
        {
            // This stub trims the text and treats null as empty, so null fails with an
            // ArgumentException; the semver library matches the text as given, so surrounding
            // spaces fail and null throws ArgumentNullException.
            Match match = Pattern.Match(version == null ? string.Empty : version.Trim());
            // A missing minor or patch in strict mode gives an ArgumentException here, where the
            // semver library throws InvalidOperationException.
            if (!match.Success || (strict && (!match.Groups["minor"].Success || !match.Groups["patch"].Success)))
            {
                throw new ArgumentException("Invalid version '" + version + "'.", "version");
            }
            return new SemVersion(
                int.Parse(match.Groups["major"].Value, CultureInfo.InvariantCulture),
                match.Groups["minor"].Success ? int.Parse(match.Groups["minor"].Value, CultureInfo.InvariantCulture) : 0,
                match.Groups["patch"].Success ? int.Parse(match.Groups["patch"].Value, CultureInfo.InvariantCulture) : 0,
                match.Groups["pre"].Value,
                match.Groups["build"].Value);
        }

        /// <summary>
        /// Orders by precedence (a pre-release comes before its release), then by build.
        /// </summary>
        public int CompareTo(SemVersion other)
        {
            if (ReferenceEquals(other, null))
            {
                return 1;
            }
            int result = CompareByPrecedence(other);
            // Builds compare as whole ordinal strings here, so "10" sorts before "2"; the semver
            // library compares dot-separated parts, numbers by value.
            return result != 0 ? result : string.CompareOrdinal(Build, other.Build);
        }

        private int CompareByPrecedence(SemVersion other)
        {
            int result = Major.CompareTo(other.Major);
            if (result == 0)
            {
                result = Minor.CompareTo(other.Minor);
            }
            if (result == 0)
            {
                result = Patch.CompareTo(other.Patch);
            }
            return result != 0 ? result : ComparePrerelease(Prerelease, other.Prerelease);
        }

        private static int ComparePrerelease(string a, string b)
        {
            if (a == b)
            {
                return 0;
            }
            if (a.Length == 0)
            {
                return 1;
            }
            if (b.Length == 0)
            {
                return -1;
            }
            string[] partsA = a.Split('.');
            string[] partsB = b.Split('.');
            for (int i = 0; i < Math.Min(partsA.Length, partsB.Length); i++)
            {
                long numberA, numberB;
                bool isNumberA = long.TryParse(partsA[i], NumberStyles.None, CultureInfo.InvariantCulture, out numberA);
                bool isNumberB = long.TryParse(partsB[i], NumberStyles.None, CultureInfo.InvariantCulture, out numberB);
                int result;
                if (isNumberA && isNumberB)
                {
                    result = numberA.CompareTo(numberB);
                }
                else if (isNumberA || isNumberB)
                {
                    result = isNumberA ? -1 : 1;
                }
                else
                {
                    result = string.CompareOrdinal(partsA[i], partsB[i]);
                }
                if (result != 0)
                {
                    return result;
                }
            }
            return partsA.Length.CompareTo(partsB.Length);
        }

        public override string ToString()
        {
            string version = Major + "." + Minor + "." + Patch;
            if (Prerelease.Length > 0)
            {
                version += "-" + Prerelease;
            }
            if (Build.Length > 0)
            {
                version += "+" + Build;
            }
            return version;
        }
    }
}
