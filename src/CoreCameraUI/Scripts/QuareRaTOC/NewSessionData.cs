using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The catalogue items the QuareRa TOC shows: DataManifest's list, narrowed by the search text through the items' keywords.
/// </summary>
public class NewSessionData : MonoBehaviour 
{
	public List<CSData_ManifestItem> sessionsListToDisplay = new List<CSData_ManifestItem>();
	
	private bool isReady = false;
	private string currentSearch = string.Empty;
	
	void Update()
	{
		// the first list, once the manifest has been read
		if(!isReady && DataManifest.ManifestIsReady())
		{
			sessionsListToDisplay = FilteredManifest(currentSearch);
			isReady = true;
		}
	}
	
	public bool IsNewSessionDataReady()
	{
		return isReady;
	}
	
	public void FilterList(string search)
	{
		currentSearch = search == null ? string.Empty : search.Trim();
		sessionsListToDisplay = FilteredManifest(currentSearch);
		isReady = DataManifest.ManifestIsReady();
		
		NotificationCenter.DefaultCenter().PostNotification(this, "newSessionData_FilterList_Finished");
	}
	
	// an item matches the whole search (a full title or category) or has every word of it as a keyword
	List<CSData_ManifestItem> FilteredManifest(string search)
	{
		if(search.Length <= 0)
		{
			return new List<CSData_ManifestItem>(DataManifest.dataManifest);
		}
		
		string[] words = search.ToLower().Split(new char[]{' '}, System.StringSplitOptions.RemoveEmptyEntries);
		List<CSData_ManifestItem> filtered = new List<CSData_ManifestItem>();
		foreach(CSData_ManifestItem item in DataManifest.dataManifest)
		{
			bool matches = item.HadKeyword(search);
			if(!matches)
			{
				matches = true;
				foreach(string word in words)
				{
					if(!item.HadKeyword(word))
					{
						matches = false;
						break;
					}
				}
			}
			if(matches)
			{
				filtered.Add(item);
			}
		}
		return filtered;
	}
}
