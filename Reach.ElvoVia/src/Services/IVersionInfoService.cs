/*
 * Declares pre-release, stable and comparison checks on version strings.
 */
using Serilog.Events;

namespace Reach.ElvoVia.Services {
	/// <summary>
	/// Checks and compares semantic version strings
	/// </summary>
	public interface IVersionInfoService {
		bool IsPreRelease(string version, System.Predicate<string> labelChecker);

		bool IsPreRelease(string version);

		bool IsPreReleaseWithLabelPrefix(string version, string labelPrefix);

		bool IsStableVersion(string version);

		VersionComparisonResult CompareVersions(string versionToCheck, string versionBeingReleased);
	}

	/// <summary>
	/// Unknown is 99, outside the -1 to 1 range, so it never reads as an ordering result.
	/// </summary>
	public enum VersionComparisonResult {
		LessThan = -1,
		Equal = 0,
		GreaterThan = 1,
		Unknown = 99
	}
}
