/*
 * Holds the Android package name as a shared string constant.
 */
namespace Reach.ElvoVia.Android
{
	public static class Constants
	{
		public const string PackageName = "belrevan.belrevan";
	}
}
