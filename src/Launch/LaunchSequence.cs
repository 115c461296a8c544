/*
 * Marks startup as successful only when both PelteTo.PathManager and PelteTo.ApplicationVariables
 * report a successful init. On success it additively loads the scene named by initialScene. The
 * static flags it sets are polled by SplashController and SplashSpinner.
 */
using UnityEngine;
using System.Collections;
using CA = ObvoRa;

public class LaunchSequence : CA.LoadCommonControllers_CA
{
    public static bool initialSceneIsReady;
    public static bool startupIsSuccess = false;

    public string initialScene;

    public override void Start()
    {
        // Reset this to false until the initial scene has finished loading
        initialSceneIsReady = false;

        base.Start();

        if (PelteTo.PathManager.initWasSuccessful && PelteTo.ApplicationVariables.initWasSuccessful)
        {
            startupIsSuccess = true;
        }
        else
        {
            startupIsSuccess = false;
        }

        // Load our initial scene first!
        if (startupIsSuccess)
        {
            this.StartCoroutine(LoadInitialScene());
        }
    }

    private IEnumerator LoadInitialScene()
    {
        // Additive, so the launch scene's objects stay alive alongside the loaded scene.
        AsyncOperation async = Application.LoadLevelAdditiveAsync(initialScene);
        yield return async;

        // Set only after the load has finished; the "LoadInitialScene_Complete" notification
        // follows for listeners that do not poll.
        initialSceneIsReady = true;
        NotificationCenter.DefaultCenter().PostNotification(this, "LoadInitialScene_Complete");
    }
}
