/*
 * Sets this object's UILabel from the release status: an Alpha notice, 'Beta', or empty text for
 * any other status.
 */
using UnityEngine;

using PelteTo;

public class TitleReleaseLabel : MonoBehaviour
{
	void Start()
	{
		UILabel txt = GetComponent<UILabel>();
		
		if (Version.use.version.releaseStatus == Version.ReleaseStatus.Alpha)
		{
			txt.text = "Alpha - Internal Testing Only";
		}
		else if (Version.use.version.releaseStatus == Version.ReleaseStatus.Beta)
		{
			txt.text = "Beta";
		}
		else
		{
			txt.text = string.Empty;
		}
	}
}
