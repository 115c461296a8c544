/*
 * Runs the launch splash. It fades in a title and version label, then waits for the initial scene
 * and for bulk authorization, with a 10 second cap on the authorization wait. It then starts the
 * focus menu, fades the panel and posts "SplashControllerDone" before destroying itself. If
 * startup failed, it stops and shows the collected log in an OnGUI panel instead. In the editor,
 * skipSplash takes a shorter path without the title fade or the failure check.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using PelteTo;
using ObvoRa;

public class SplashController : MonoBehaviour
{
    public GameObject panel;
    public List<GameObject> myBalls;
    public UILabel versionNumber;

    public GameObject loadingSceneWidget;

    public GUISkin skin;

    // Titles
    public UISprite zenvilinTitle;
    public UISprite caTitle;

    public bool skipSplash;

    public InitFocusMenu initFocusMenu;

    private UISprite title;

    private bool showGUI;
    /// <summary>
    /// True while waiting on BulkAuthorizationController; cleared by BulkAuthorizationComplete.
    /// </summary>
    private bool checkingBulkAuthorization;
    private string logString = string.Empty;

    // private
    private Vector2 scrollview = Vector2.zero;

    private void Start()
    {
        PelteTo.Log.Init();

        // Picks which of the two title sprites is shown; the other keeps its authored active
        // state.
        if (ZenvilinManager.isZenvilin)
        {
            this.title = this.zenvilinTitle;
        }
        else
        {
            this.title = this.caTitle;
        }
        this.title.gameObject.SetActive(true);

        // The quick path is only taken inside the editor, so a set skipSplash flag has no effect
        // in builds.
        if (this.skipSplash && Application.isEditor)
        {
            this.StartCoroutine(this.SplashQuick());
        }
        else
        {
            this.StartCoroutine(this.SplashSequence());
        }
    }
    private IEnumerator SplashQuick()
    {
        yield return null;

        if ( ! LaunchSequence.initialSceneIsReady )
        {
            // The loading widget is only faded in when the scene is not ready yet, so a fast load
            // never shows it.
            TweenAlpha.Begin(this.loadingSceneWidget, 1f, 1f);
            while ( ! LaunchSequence.initialSceneIsReady ) yield return null;
        }

        checkingBulkAuthorization = true;
        BulkAuthorizationController.Init();
        BulkAuthorizationController.use.OnComplete += BulkAuthorizationComplete;
        float timeout = 0;
        // Ends when the completion callback fires or after about 10 seconds of frame time,
        // whichever comes first, so a missing reply cannot block the splash.
        while (checkingBulkAuthorization && timeout < 10 )
        {
            timeout += Time.deltaTime;
            yield return null;
        }

        this.initFocusMenu.DoStart();
        // Called directly, with no panel fade, unlike the full sequence.
        this.Sobuku();
    }
    private IEnumerator SplashSequence()
    {
        this.title.alpha = 0f;
        this.versionNumber.alpha = 0f;

        // One frame so the zero alpha values take effect before the delay.
        yield return null;
        
        yield return new WaitForSeconds( 1f );

        TweenAlpha.Begin( this.title.gameObject, 2f, 1f );
        TweenAlpha.Begin( this.versionNumber.gameObject, 3f, 1f );

        // 4 seconds covers the 2 s title fade and the 3 s version fade that started together.
        yield return new WaitForSeconds( 4f );
        
        // Checked only after the intro fades, so the title still shows before the failure panel
        // appears.
        if (!LaunchSequence.startupIsSuccess)
        {
            this.HandleFail();
            yield break;
        }

        // Wait till all files are ready to load
        if ( ! LaunchSequence.initialSceneIsReady )
        {
            TweenAlpha.Begin(this.loadingSceneWidget, 1f, 1f);
            while ( ! LaunchSequence.initialSceneIsReady ) yield return null;
        }
        
        // WAIT till we know where we sit as user!
        checkingBulkAuthorization = true;
        BulkAuthorizationController.Init();
        BulkAuthorizationController.use.OnComplete += BulkAuthorizationComplete;
        float timeout = 0;
        while (checkingBulkAuthorization && timeout < 10 )
        {
            timeout += Time.deltaTime;
            yield return null;
        }
        this.initFocusMenu.DoStart();

        // The panel fades to 0 over 1 s; Sobuku is delayed 1.5 s so the object is destroyed only
        // after the fade has ended.
        TweenAlpha.Begin(this.panel, 1f, 0f);

        this.Invoke("Sobuku", 1.5f);
    }
    
    private void Sobuku()
    {
        // Listeners learn the splash is done in the same call that schedules this object's
        // destruction.
        NotificationCenter.DefaultCenter().PostNotification(this, "SplashControllerDone");
        Destroy(this.gameObject);
    }

    private void HandleFail()
    {
        // Builds one line per log item; the text is read by OnGUI once showGUI is set.
        foreach (LogItem item in Log.use.logItems)
        {
            this.logString += item.ToString();
            this.logString += "\n";
        }
        this.showGUI = true;
    }
    private void OnGUI()
    {
        if ( ! this.showGUI )
            return;

        Vector2 size = new Vector2( 800f, 200f );

        // Centres an 800 by 200 box on the bottom edge; on a 1280 wide screen it starts at x = 240
        // and y = Screen.height - 200.
        Rect rect = new Rect( 0.5f * (Screen.width - size.x), Screen.height - size.y, size.x, size.y );

        GUI.skin = this.skin;
        GUILayout.BeginArea( rect );
        GUILayout.Label("Blast! Something went wrong. Please copy the following into an email and send it to support@help.example and we will figure it out");
            
        // The scroll position is kept in a field so it survives between OnGUI calls.
        this.scrollview = GUILayout.BeginScrollView( this.scrollview );
        GUILayout.TextArea( this.logString );
        GUILayout.EndScrollView();
        
        GUILayout.FlexibleSpace();
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        if ( GUILayout.Button("Copy to Clopboard") )
            Log.use.CopyToClipboard();
        GUILayout.EndHorizontal();
        
        GUILayout.EndArea();
    }
    
    private void BulkAuthorizationComplete()
    {
        Debug.Log("SplashController - BulkAuthorizationComplete");
        checkingBulkAuthorization = false;
    }

	/// <summary>
	/// Holds a ball's GameObject, its transform, its starting local position and its UISprite, all
	/// read once in the constructor.
	/// </summary>
	private class Ball
	{
		public GameObject go;
		public Transform t;
		
		public Vector3 finalPos;
		
		public UISprite sprite;
		public Ball( GameObject iGO )
		{
			this.go = iGO;
			this.t = this.go.transform;
			
			this.finalPos = this.t.localPosition;
			
			this.sprite = this.go.GetComponent<UISprite>();
		}
	}
}
