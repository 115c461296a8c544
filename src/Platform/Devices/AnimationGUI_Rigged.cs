/*
 * Builds and drives the animation controls for a rigged model. Initialize must be called first: it
 * takes the CSAnimationManager_Rigged from the given object and runs Setup, which makes one toggle
 * per triggerable animation. The play and pause handlers forward to the manager and keep the
 * per-animation toggles in step, and Update highlights the toggle of the playing animation.
 * Presentation slide notifications switch playback off when it is on.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationGUI_Rigged : MonoBehaviour
{
	public UIWidget MyWidget;
	public UIToggle PlayToggle;
	public UIToggle PauseToggle;
	public GameObject AnimationToggle;
	private GameObject myParent;
	private CSAnimationManager_Rigged animationManager;
	/// <summary>
	/// Created in Initialize, so Setup and the handlers below need Initialize to have run first.
	/// </summary>
	private List<GameObject> CurrentAnimationToggles;
	/// <summary>
	/// Set only by PlayButtonClicked; Update does nothing while it is false.
	/// </summary>
	public bool animationsOn = false;
	
	void Start ()
	{
		NotificationCenter.DefaultCenter().AddObserver(this, "SubmitVariablesForPresentationSlide");
		NotificationCenter.DefaultCenter().AddObserver(this, "ApplyVariablesFromPresentationSlide");
	}
	
	void OnDestroy ()
	{
		NotificationCenter.DefaultCenter().RemoveObserver(this, "SubmitVariablesForPresentationSlide");
		NotificationCenter.DefaultCenter().RemoveObserver(this, "ApplyVariablesFromPresentationSlide");
	}
	
	public void Initialize (GameObject interfaceParent)
	{
		myParent = interfaceParent;
		animationManager = interfaceParent.GetComponent<CSAnimationManager_Rigged>();
		CurrentAnimationToggles = new List<GameObject>();
		Setup();
	}
	
	void Setup ()
	{
		// Destroys the toggles from a previous Setup so that running it again does not stack them.
		for(int i = 0; i < CurrentAnimationToggles.Count; i++)
		{
			Destroy( CurrentAnimationToggles[i] );
		}
		
		CurrentAnimationToggles.Clear();
		
		PlayToggle.value = false;
		PauseToggle.value = false;
		SetAllButtonsEnabledState allButtonsControllerPause = PauseToggle.GetComponent<SetAllButtonsEnabledState>();
		// Pause starts disabled and Play enabled, matching the stopped state set just above.
		allButtonsControllerPause.SetButtonsEnabled(false);
		SetAllButtonsEnabledState allButtonsControllerPlay = PlayToggle.GetComponent<SetAllButtonsEnabledState>();
		allButtonsControllerPlay.SetButtonsEnabled(true);
			
		if(animationManager == null)
		{
			Debug.LogWarning("CSAnimationManager_Rigged not found when it's expected to be.");
			return;
		}
		
		int count = 0;
		foreach(CSModelAnimation animation in animationManager.animations)
		{
			if( !animation.triggerable )
			{
				continue;
			}
			
			GameObject nextAnimationToggle = Instantiate( AnimationToggle ) as GameObject;
			CurrentAnimationToggles.Add( nextAnimationToggle );
			nextAnimationToggle.transform.parent = transform;
			// Toggles stack 32 units apart starting at y = 20, so three toggles sit at 20, 52 and
			// 84.
			nextAnimationToggle.transform.localPosition = new Vector3( 7f, 20f + count * 32f, 0f );
			nextAnimationToggle.transform.localRotation = Quaternion.identity;
			nextAnimationToggle.transform.localScale = Vector3.one;
			
			AnimationButton_Rigged buttonCtrl = nextAnimationToggle.GetComponent<AnimationButton_Rigged>();
			buttonCtrl.SetButtonLabel( animation.displayName );
			buttonCtrl.myToggle.value = false;
			buttonCtrl.myButtonState.SetButtonsEnabled(false);
			buttonCtrl.myModelAnimation = animation;
			buttonCtrl.myGUI = this;
			
			count++;
		}
		
		// Uses the same 32-unit step as the toggles plus a 42-unit base, so three toggles give a
		// height of 138 and none gives 42.
		MyWidget.height = 42 + 32 * count;
	}
	
	public void PlayButtonClicked ()
	{
		// PlayToggle.value already holds the new state when this runs. On starts all animations as
		// a coroutine and enables every toggle and Pause; off stops them and disables both.
		if( PlayToggle.value )
		{
			StartCoroutine(animationManager.PlayAnimations());
			animationsOn = true;
			
			foreach(GameObject nextToggle in CurrentAnimationToggles)
			{
				AnimationButton_Rigged buttonCtrl = nextToggle.GetComponent<AnimationButton_Rigged>();
				buttonCtrl.myToggle.value = true;
				buttonCtrl.myButtonState.SetButtonsEnabled(true);
			}
			
			PauseToggle.value = false;
			SetAllButtonsEnabledState allButtonsController = PauseToggle.GetComponent<SetAllButtonsEnabledState>();
			allButtonsController.SetButtonsEnabled(true);
		}
		else
		{
			animationManager.StopAnimations();
			animationsOn = false;
			
			foreach(GameObject nextToggle in CurrentAnimationToggles)
			{
				AnimationButton_Rigged buttonCtrl = nextToggle.GetComponent<AnimationButton_Rigged>();
				buttonCtrl.myToggle.value = false;
				buttonCtrl.myButtonState.SetButtonsEnabled(false);
			}
			
			PauseToggle.value = false;
			SetAllButtonsEnabledState allButtonsController = PauseToggle.GetComponent<SetAllButtonsEnabledState>();
			allButtonsController.SetButtonsEnabled(false);
		}
	}
	
	public void PauseButtonClicked ()
	{
		animationManager.PauseAnimation( PauseToggle.value );
	}
	
	public void AnimationClicked (CSModelAnimation thisAnimation)
	{
		animationManager.RequestAnimation(thisAnimation);
	}
	
	void Update ()
	{
		if(animationsOn == false)
			return;
		
		foreach(GameObject nextToggle in CurrentAnimationToggles)
		{
			AnimationButton_Rigged buttonCtrl = nextToggle.GetComponent<AnimationButton_Rigged>();
			// The manager's CurrentState is used as an index into its animations list, and only
			// the matching toggle stays checked.
			if(animationManager.animations[ animationManager.CurrentState  ] == buttonCtrl.myModelAnimation) 
				buttonCtrl.myToggle.value = true;
			else
				buttonCtrl.myToggle.value = false;
		}
		
	}
	
	// subscribes to notification and takes proper action
	private void SubmitVariablesForPresentationSlide(Notification n)
	{
		// A blank string is passed as the interactive variables. Then, if playback is on, clearing
		// PlayToggle and calling PlayButtonClicked runs its off branch and stops it.
		PresenterController.use.SubmitInteractiveVariables(" ");
		if(PlayToggle.value)
		{
			PlayToggle.value = false;
			PlayButtonClicked();
		}
	}
	
	// subscribes to notification and takes proper actions
	private void ApplyVariablesFromPresentationSlide(Notification n)
	{
		// Setting PlayToggle to false before the call makes PlayButtonClicked take its stop
		// branch.
		if(PlayToggle.value)
		{
			PlayToggle.value = false;
			PlayButtonClicked();
		}
	} 
}
