/*
 * Loads the news feed and shows it in the NewsExpandoList. WaitForInternet loops until readInNews
 * is set. On each pass it asks InternetConnection for a check and waits for the
 * CheckForInternetConnection_Response notification. It then either downloads the XML through
 * DownloadManager or shows noInternetWarning and retries after two seconds. The text is
 * deserialized into News, and each item is handed to the list. Afterwards an update check is
 * requested, and a found version arrives as a notification that adds one more item. The flags, the
 * cached XML and the list reference are static, so every NewsWindow shares them and they outlive
 * any one window.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Collections.Generic;
using I2.Loc;

public class NewsWindow : MonoBehaviour {

	public CAScrollView scrollView;
	public UILabel noInternetWarning;

	/// <summary>
	/// Set once the XML has been read; it ends the retry loop for every instance.
	/// </summary>
	private static bool readInNews = false;
	private static NewsExpandoList expando;
	/// <summary>
	/// Set once SetupNewsList has run, so OnEnable does not start another check.
	/// </summary>
	private static bool setupNewsList = false;

	/// <summary>
	/// True while a WaitForInternet coroutine runs. It is cleared in OnDisable and OnDestroy, since
	/// deactivating the object stops its coroutines and the next enable must be free to start one.
	/// </summary>
	private static bool checking = false;

	
	/// <summary>
	/// The cached feed body; it stays empty until a download succeeds.
	/// </summary>
	private static string newsXmlText = string.Empty;
	
	/// <summary>
	/// Per-instance handshake: the coroutine clears both flags and then waits until
	/// CheckForInternetConnection_Response sets receivedInternetResponse.
	/// </summary>
	private bool receivedInternetResponse = false;
	private bool haveInternetConnection = false;
	
	void Start ()
	{
		if(expando == null)
		{
			expando = FindObjectOfType(typeof(NewsExpandoList)) as NewsExpandoList;
		}

		NotificationCenter.DefaultCenter().AddObserver(this, "CheckForInternetConnection_Response");
		NotificationCenter.DefaultCenter().AddObserver(this, "CheckForUpdates_NewVersionFound");
		
		// On first activation OnEnable has already started the coroutine and set checking, so this
		// branch is skipped. If the news was read earlier, the coroutine skips its loop and
		// rebuilds the list from newsXmlText.
		if(!checking)
		{
			StartCoroutine(WaitForInternet());
		}
	}
	

	
	void OnEnable()
	{
		if(!setupNewsList && !checking)
		{
			StartCoroutine(WaitForInternet());
		}
	}

	void OnDisable()
	{
		checking = false;
	}

	void OnDestroy()
	{
		checking = false;
		NotificationCenter.DefaultCenter().RemoveObserver(this, "CheckForInternetConnection_Response");
	}
	
	
	private IEnumerator WaitForInternet()
	{
		checking = true;
		while(!readInNews)
		{
			InternetConnection.use.CheckForInternetConnection();
			
			receivedInternetResponse = false;
			haveInternetConnection = false;
			
			InternetConnection.use.CheckForInternetConnection();
			// Polls once per frame until the response handler runs.
			while(!receivedInternetResponse)
			{
				yield return null;
			}
			
			if(haveInternetConnection)
			{
				//have internet
				yield return StartCoroutine(DoCheckForNews());
				// If the download failed, readInNews is still false, so the loop checks again at
				// once with no two-second pause.
				noInternetWarning.enabled = false;
			}
			else
			{
				noInternetWarning.enabled = true;
				// While offline the warning is shown and the scroll view reset, then the loop
				// waits two seconds before checking again.
				scrollView.ResetPosition();
				yield return new WaitForSeconds(2.0f);
				Debug.Log("still checking...");
			}
		}

		// An empty feed body skips list building and leaves setupNewsList false, so a later
		// OnEnable checks again.
		if(newsXmlText.Length > 0)
		{
			SetupNewsList();
		}

		scrollView.ResetPosition();

		checking = false;
	}
	
	
	private void CheckForInternetConnection_Response(Notification n)
	{
		// n.data must be a bool, or the cast throws.
		bool haveNetConnection = (bool)n.data;
		
		if(haveNetConnection)
		{
			haveInternetConnection = true;
		}
		else
		{
			haveInternetConnection = false;
		}
		
		receivedInternetResponse = true;
	}

	
	private IEnumerator DoCheckForNews()
	{
		// GetWWW may return null right after StartDownload, so it is polled once per frame until a
		// WWW exists.
		string newsUrl = PelteTo.PathManager.use.newsURL;

		PelteTo.DownloadManager.use.StartDownload(newsUrl);
		WWW newsDownload = PelteTo.DownloadManager.use.GetWWW(newsUrl);
		while(newsDownload == null)
		{
			yield return null;
			newsDownload = PelteTo.DownloadManager.use.GetWWW(newsUrl);
		}
		
    	// Waits until the request finishes or reports an error.
    	while(!newsDownload.isDone && newsDownload.error == null)
		{
			yield return null;
		}
		
	    if(newsDownload.error != null) 
		{
			Debug.LogError("Error downloading latest news xml file: " + newsDownload.error);
	        yield break; // Abort! Note that using yield break is fine, as coroutines can return void just fine.
	    }
		
		
		// When the WWW operation finishes, the xml contents of the file are there
	    if(newsDownload.isDone)
		{
			// Caching the text and setting readInNews ends WaitForInternet's loop.
			newsXmlText = newsDownload.text;
			
			readInNews = true;
		}
		else
		{
			Debug.LogError("This case should never happen");
			
			yield break;
		}
	}
	
	/// <summary>
	/// Builds a News object with two placeholder items and writes its XML, made by
	/// PelteTo.Utilities.Serialize, to a fixed local file.
	/// </summary>
	private void TestWrite()
	{
		NewsData item1 = new NewsData();
		item1.title = "Enter news title here";
		item1.messagePreview = "Enter news preview here";
		item1.message = "Enter entire news message here";
		item1.externalUrl = "http://www.enter_a_url_if_applicable.com/";
		
		
		NewsData item2 = new NewsData();
		item2.title = "Enter another news title here";
		item2.messagePreview = "Enter another news preview here";
		item2.message = "Enter another entire news message here";
		item2.externalUrl = "http://www.enter_another_url_if_applicable.com/";
		
		
		News news = new News();
		news.newsItems.Add(item1);
		news.newsItems.Add(item2);
		
		
		
		
		string xml = PelteTo.Utilities.Serialize<News>(news);
		
		
		StreamWriter writer = new StreamWriter("C:\\Users\\Developer\\Desktop\\testwrite.xml");
		writer.WriteLine(xml);
		writer.Close();
	}
	
	/// <summary>
	/// Reads that same file back through PelteTo.Utilities.Deserialize and logs the four fields of
	/// each item.
	/// </summary>
	private void TestRead()
	{
		StreamReader reader = new StreamReader("C:\\Users\\Developer\\Desktop\\testwrite.xml");
		string xml = reader.ReadToEnd();
		
		News incomingNews = new News();
		
		incomingNews = PelteTo.Utilities.Deserialize<News>(xml);
		
		
		foreach(NewsData data in incomingNews.newsItems)
		{
			Debug.Log(data.title);
			Debug.Log(data.messagePreview);
			Debug.Log(data.message);
			Debug.Log(data.externalUrl);
		}
	}



	private void SetupNewsList()
	{
		// For any language other than English no items are added and CheckForUpdates is not
		// requested, but the list still counts as set up.
		if((int)PelteTo.ApplicationVariables.use.language != (int)PelteTo.ApplicationVariables.LanguageName.English)
		{
			scrollView.ResetPosition();

			setupNewsList = true;

			return; 
		}


		News incomingNews = new News();
		
        incomingNews = PelteTo.Utilities.Deserialize<News>(newsXmlText);
		
		// expando is looked up again for each item in case Start did not find it; while no
		// NewsExpandoList exists, items are dropped.
		foreach(NewsData data in incomingNews.newsItems)
		{
			if(expando == null)
			{
				expando = FindObjectOfType(typeof(NewsExpandoList)) as NewsExpandoList;
			}
			
			if(expando != null)
			{
				expando.AddNewsItem(data.title, data.messagePreview, data.message, data.externalUrl);
			}
		}

		scrollView.ResetPosition();

		setupNewsList = true;

		// The update check starts after the news items are added, so any new-version item is
		// appended after them.
		PelteTo.Version.use.CheckForUpdates();
	}


	private void CheckForUpdates_NewVersionFound(Notification n)
	{
		// n.data must be a VersionDataLatestInstallers, or the cast throws.
		PelteTo.VersionDataLatestInstallers data = (PelteTo.VersionDataLatestInstallers) n.data;

		string newVersion = data.GetVersionString();

		string title = Application.productName;

		// With zSpaceDefault set, the title becomes the product name followed by " for zSpace".
		if(AdditionalPlayerConfig.use.currentConfig.zSpaceDefault)
		{
			title += " for zSpace";
		}


		string notes = "Click the button below to begin download. Once the download is complete close this program, navigate to the file, and run the installer.";

		// Trimmed release notes go before the fixed instructions, with a blank line between them;
		// whitespace-only notes are left out.
		if(data.notes.Trim().Length > 0)
		{
			notes = data.notes.Trim() + "\n\n" + notes;
		}


		expando.AddNewsItem("New version of " + title, newVersion + " is now available.", notes, PelteTo.Version.use.GetLatestInstallerAvailableUrl());

		scrollView.ResetPosition();
	}
}
