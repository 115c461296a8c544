namespace PelteTo
{
	/// <summary>
	/// The update feed (XML at VersionData.latestVersionUrl): the newest version, its notes and its installer per platform.
	/// </summary>
	public class VersionDataLatestInstallers
	{
		public VersionData version;
		public string notes = string.Empty;
		public string windowsInstallerUrl = string.Empty;
		public string osxInstallerUrl = string.Empty;
		public string linuxInstallerUrl = string.Empty;

		public string GetVersionString()
		{
			return version.GetVersionString();
		}
	}
}
