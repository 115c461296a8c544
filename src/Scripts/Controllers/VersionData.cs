namespace PelteTo
{
	/// <summary>
	/// A build's version (read from the VersionData TextAsset, saved inside sessions). A struct, so a session that
	/// clears its copy's latestVersionUrl leaves the running version's update feed alone.
	/// </summary>
	public struct VersionData
	{
		public int major;
		public int minor;
		public int build;
		public Version.ReleaseStatus releaseStatus;
		public string latestVersionUrl;

		public string GetVersionString()
		{
			return major + "." + minor + "." + build;
		}

		public string GetVersionUrl()
		{
			string status = string.Empty;
			if (releaseStatus == Version.ReleaseStatus.Alpha)
				status = "a";
			else if (releaseStatus == Version.ReleaseStatus.Beta)
				status = "b";
			return major + "." + minor + status + "." + build;
		}
	}
}
