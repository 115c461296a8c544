/*
 * Builds the scrolling list of sessions from the filtered session data, and rebuilds it when
 * filters change. Start registers for notifications. A finished filter or a category change starts
 * RefreshTOCWithFilterResults, which goes through WaitThenCreateTOC so that a new build begins
 * only after any running CreateTOCList ends. Update also starts a build whenever data exists but
 * the list is empty or its rows were destroyed, and it restores the full list when the search box
 * is cleared. The creatingTOC, waiting and killWait flags are shared by these coroutines so that
 * builds do not overlap.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PelteTo;

public class QuareRaTOCController : MonoBehaviour 
{
	public UIWidget TOCWindow;
	public UIScrollView TOCScrollView;
	public UIWrapContent WrapContentRoot;
	public UIInput SearchInput;
	public GameObject CSListItemPrefab;
	public GameObject CSListItemEmptyPrefab;
	public NewSessionData newSessionData;
	public UILabel noResultsMessage;
	
	/// <summary>
	/// Holds the rows in build order, plus the trailing spacer when one is added;
	/// DestroyCurrentList empties it.
	/// </summary>
	List<CSListItem> currentCSListItems = new List<CSListItem>();
	
	/// <summary>
	/// UpdateWindowSize subtracts these margins from the screen size, so a 1920 by 1080 screen
	/// gives a 1740 by 910 window.
	/// </summary>
	private int wdiff = 180;
	private int hdiff = 170;
	
	private bool creatingTOC = false;
	private bool killWait = false;
	private bool waiting = false;
	
	private string previousSearchInput = string.Empty;
	
	/// <summary>
	/// Static, so every instance shares one table keyed by category name; CreateCategoryColors
	/// fills it.
	/// </summary>
	public static Dictionary<string, Color> catagoryColorDict = new Dictionary<string, Color>();
	
	void Start () 
	{
		CreateCategoryColors();
		
		UIEventListener.Get(SearchInput.gameObject).onSubmit += SearchSubmit;
		
		NotificationCenter.DefaultCenter().AddObserver(this, "newSessionData_FilterList_Finished");
		NotificationCenter.DefaultCenter().AddObserver(this, "CSListItemClicked");
		NotificationCenter.DefaultCenter().AddObserver(this, "UpdateQuareRaTOC");
	}
	
	void OnEnable()
	{
		NotificationCenter.DefaultCenter().AddObserver(this, "newSessionData_FilterList_Finished");
		NotificationCenter.DefaultCenter().AddObserver(this, "CSListItemClicked");
	}
	
	void OnDestroy()
	{
		DestroyCurrentList();
	}
	
	IEnumerator CreateTOCList()
	{
		creatingTOC = true;
		
		// Both waits poll once per frame, so the list is built only after the manifest and the
		// session data report ready.
		while(!DataManifest.ManifestIsReady())
		{
			yield return null;
		}
		
		while(!newSessionData.IsNewSessionDataReady())
		{
			yield return null;
		}
		
		DestroyCurrentList();
		// Destroy takes effect at the end of the frame, so waiting one frame lets the old rows
		// leave before new ones are added and sorted.
		yield return null;
		int count = 1;
		
		foreach(CSData_ManifestItem listItem in newSessionData.sessionsListToDisplay)
		{
			if( !listItem.isPublic )
			{
				continue;
			}
			
			if( CSCategories.currentCategory != "All")
			{
				if(listItem.catagory != CSCategories.currentCategory)
				{
					continue;
				}
			}
			
			GameObject csListItemGO = NGUITools.AddChild( WrapContentRoot.gameObject, CSListItemPrefab );
			CSListItem csListItem = csListItemGO.GetComponent<CSListItem>();
			if(currentCSListItems.Contains(csListItem))
			{
				Destroy(csListItemGO);
			}
			else
			{
				csListItem.myData = listItem;
				// The three-digit prefix keeps manifest order after SortAlphabetically: the first
				// row becomes 001_, the next 002_, and so on.
				csListItem.gameObject.name = count.ToString("000") + "_" + csListItem.gameObject.name;
				currentCSListItems.Add( csListItem );
				count++;
			}
		}
		
		if(currentCSListItems.Count <= 0)
		{
			noResultsMessage.gameObject.SetActive(true);
		}
		else
			noResultsMessage.gameObject.SetActive(false);
		
		// only add an empty spacer item at the end if there are more than 6 items
		if(currentCSListItems.Count > 6)
		{
			GameObject emptyItemGO = NGUITools.AddChild( WrapContentRoot.gameObject, CSListItemEmptyPrefab );
			CSListItem emptyCSListItem = emptyItemGO.GetComponent<CSListItem>();
			emptyItemGO.name = count.ToString("000") + "_EmptyItem";
			currentCSListItems.Add( emptyCSListItem );
		}
		else
		{
			// Rows in a list of six or fewer lose their drag component, so the list cannot be
			// dragged.
			foreach(CSListItem item in currentCSListItems)
			{
				Destroy( item.gameObject.GetComponent<UIDragScrollView>() );
			}
		}
		
		ResetScrollView();
		yield return null;
		
		creatingTOC = false;
	}
	
	IEnumerator WaitThenCreateTOC()
	{
		waiting = true;
		killWait = false;
		
		while(creatingTOC)
		{
			if(killWait)
			{
				waiting = false;
				killWait = false;
				yield break;
			}
			yield return null;
		}
		StartCoroutine( CreateTOCList() );
		waiting = false;
	}
	
	void Update () 
	{
		if(!creatingTOC && newSessionData.sessionsListToDisplay.Count > 0)
		{
			if(currentCSListItems.Count <= 0)
			{
				StartCoroutine(CreateTOCList());
			}
			else
			{
				// A destroyed row compares equal to null in Unity, which triggers a rebuild here.
				if(currentCSListItems[0] == null)
				{
					StartCoroutine(CreateTOCList());
				}
			}
		}
		
		if(previousSearchInput != SearchInput.value)
		{
			if(SearchInput.value.Length <= 0)
			{
				// switch back to the full list when the input box is cleared
				if(newSessionData.sessionsListToDisplay.Count != DataManifest.dataManifest.Count)
					newSessionData.FilterList(string.Empty);
			}
			
			previousSearchInput = SearchInput.value;
		}
	}
	
	IEnumerator RefreshTOCWithFilterResults()
	{
		// Setting killWait makes a pending waiter exit on its next frame, and yielding one frame
		// lets it do so before a new waiter starts.
		if(waiting)
		{
			killWait = true;
			yield return null;
			StartCoroutine( WaitThenCreateTOC() );
		}
		else
		{
			StartCoroutine( WaitThenCreateTOC() );
		}
	}

	private void CreateCategoryColors()
	{
		// bail if the dictionary is already set up. just in case for debug
		if(catagoryColorDict.Count == 8)
			return;
		
		// Channels are given on a 0 to 255 scale and divided by 255 to fit Unity's 0 to 1 Color
		// range.
		catagoryColorDict.Add("Zoology", new Color(219/255f, 115/255f, 43/255f));
        catagoryColorDict.Add("Microbiology", new Color(219/255f, 43/255f, 215/255f));
        catagoryColorDict.Add("Paleontology", new Color(130/255f, 43/255f, 219/255f));
        catagoryColorDict.Add("Botany", new Color(43/255f, 219/255f, 43/255f));
        
        catagoryColorDict.Add("Human Anatomy", new Color(219/255f, 43/255f, 43/255f));
        catagoryColorDict.Add("Earth Science", new Color(43/255f, 219/255f, 219/255f));
        catagoryColorDict.Add("Mechanical", new Color(43/255f, 130/255f, 219/255f));
        catagoryColorDict.Add("Chemistry", new Color(219/255f, 219/255f, 43/255f));
	}
	
	void UpdateWindowSize()
	{
		TOCWindow.width = Screen.width - wdiff;
		TOCWindow.height = Screen.height - hdiff;
	}
	
	void DestroyCurrentList()
	{
		foreach(CSListItem item in currentCSListItems)
		{
			// Deactivating first hides the row at once, since Destroy only finishes at the end of
			// the frame.
			item.gameObject.SetActive(false);
			Destroy( item.gameObject );
		}
		
		currentCSListItems.Clear();
	}
	
	void ResetScrollView()
	{
		WrapContentRoot.SortAlphabetically();
		TOCScrollView.ResetPosition();
	}
	
	void SearchSubmit( GameObject go )
	{
		newSessionData.FilterList(SearchInput.value);
	}
	
	public void SubmitSearch()
	{
		newSessionData.FilterList(SearchInput.value);
	}
	
	void newSessionData_FilterList_Finished(Notification n)
	{
		StartCoroutine(RefreshTOCWithFilterResults());
	}
	
	void CSListItemClicked (Notification n)
	{
		// A clicked row posts a request for the dock to go back.
		NotificationCenter.DefaultCenter().PostNotification( this, "ClickDockBackButton" );
	}
	
	void UpdateQuareRaTOC(Notification n)
	{
		StartCoroutine(RefreshTOCWithFilterResults());
	}
}
