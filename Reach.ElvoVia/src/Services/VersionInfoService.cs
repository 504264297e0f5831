/*
 * Parses version strings into numeric fields and an optional label. From these it classifies a
 * version as stable or pre-release, and compares two versions. Every public method goes through
 * TryParse: an unparsable string makes the classifiers return false and makes CompareVersions
 * return Unknown.
 */
using System;
using System.Globalization;

namespace Reach.ElvoVia.Services
{
    /// <summary>
    /// Versions are dotted numbers with an optional pre-release label after a '-', for example
    /// "1.0.0.0" or "2.1-beta.2". Missing trailing numbers count as 0, and a pre-release is lower
    /// than the same version without a label.
    /// </summary>
    public class VersionInfoService : IVersionInfoService
    {
        public bool IsPreRelease(string version, Predicate<string> labelChecker)
        {
            int[] numbers;
            string label;
            // label is null for a version without '-', so a stable version is never a pre-release.
            // The checker only ever sees a non-null label.
            return TryParse(version, out numbers, out label) && label != null && labelChecker(label);
        }

        public bool IsPreRelease(string version)
        {
            return IsPreRelease(version, label => true);
        }

        public bool IsPreReleaseWithLabelPrefix(string version, string labelPrefix)
        {
            // The check is ordinal and case-sensitive. With prefix "beta", "2.1-beta.2" gives true
            // and "2.1-Beta" gives false.
            return IsPreRelease(version, label => label.StartsWith(labelPrefix, StringComparison.Ordinal));
        }

        public bool IsStableVersion(string version)
        {
            int[] numbers;
            string label;
            return TryParse(version, out numbers, out label) && label == null;
        }

        public VersionComparisonResult CompareVersions(string versionToCheck, string versionBeingReleased)
        {
            int[] numbersToCheck, numbersBeingReleased;
            string labelToCheck, labelBeingReleased;
            if (!TryParse(versionToCheck, out numbersToCheck, out labelToCheck) ||
                !TryParse(versionBeingReleased, out numbersBeingReleased, out labelBeingReleased))
            {
                return VersionComparisonResult.Unknown;
            }

            var result = 0;
            for (var i = 0; result == 0 && i < Math.Max(numbersToCheck.Length, numbersBeingReleased.Length); i++)
            {
                result = Part(numbersToCheck, i).CompareTo(Part(numbersBeingReleased, i));
            }

            if (result == 0 && labelToCheck != labelBeingReleased)
            {
                // This only runs when the numbers tie. A missing label ranks higher, so "2.1"
                // against "2.1-beta" gives 1.
                result = labelToCheck == null ? 1 : labelBeingReleased == null ? -1 : CompareLabels(labelToCheck, labelBeingReleased);
            }

            // The sign (-1, 0 or 1) is cast straight to VersionComparisonResult, so that enum's
            // members must carry those values.
            return (VersionComparisonResult)Math.Sign(result);
        }

        private static int Part(int[] numbers, int index)
        {
            return index < numbers.Length ? numbers[index] : 0;
        }

        /// <summary>
        /// Compares dot-separated label parts, numbers by value and text by ordinal order.
        /// </summary>
        private static int CompareLabels(string first, string second)
        {
            var firstParts = first.Split('.');
            var secondParts = second.Split('.');
            for (var i = 0; i < Math.Min(firstParts.Length, secondParts.Length); i++)
            {
                int firstNumber, secondNumber;
                // Numbers are compared only when both parts parse. "beta.2" against "beta.10"
                // compares 2 with 10 and gives -1, while "beta" against "rc" falls back to an
                // ordinal compare.
                var result = int.TryParse(firstParts[i], out firstNumber) && int.TryParse(secondParts[i], out secondNumber)
                    ? firstNumber.CompareTo(secondNumber)
                    : string.CompareOrdinal(firstParts[i], secondParts[i]);
                if (result != 0)
                {
                    return result;
                }
            }
            // When every shared part is equal, the label with more parts is greater, so "beta" <
            // "beta.1".
            return firstParts.Length.CompareTo(secondParts.Length);
        }

        private static bool TryParse(string version, out int[] numbers, out string label)
        {
            numbers = null;
            label = null;
            if (string.IsNullOrWhiteSpace(version))
            {
                return false;
            }

            // Only the first '-' splits the string, so "1.0-rc-1" has the label "rc-1". A trailing
            // '-' leaves an empty label, which fails.
            var parts = version.Trim().Split(new[] { '-' }, 2);
            if (parts.Length == 2)
            {
                label = parts[1];
                if (label.Length == 0)
                {
                    return false;
                }
            }

            var fields = parts[0].Split('.');
            numbers = new int[fields.Length];
            for (var i = 0; i < fields.Length; i++)
            {
                // NumberStyles.None rejects signs, spaces and separators. So "+1", an empty field
                // as in "1..2", and values above int.MaxValue all make the whole version
                // unparsable.
                if (!int.TryParse(fields[i], NumberStyles.None, CultureInfo.InvariantCulture, out numbers[i]))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
