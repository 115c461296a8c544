/*
 * Links the author and big-UI toggles to ObvoRaSimState. Clicks flip the matching flag, and
 * UpdateUI reruns on each OnSimStateChange for as long as this component exists.
 */
using UnityEngine;
using ObvoRa;

public class Settings_UpdateApplicationMode : MonoBehaviour 
{
	public UI_ToggleEvent authorToggle;
	public UI_ToggleEvent bigUIToggle;
	
	
	public void ClickOnAuthorFlag()
	{
		ObvoRaSimState.use.isAuthoring = !ObvoRaSimState.use.isAuthoring;	
	}
	
	public void ClickOnBigUIToggle()
	{
		ObvoRaSimState.use.useBigUI = !ObvoRaSimState.use.useBigUI;	
	}


	void Awake()
	{
		// Subscribed in Awake and removed in OnDestroy; the null check there covers a sim state
		// that is already gone.
		ObvoRaSimState.use.OnSimStateChange += UpdateUI;
	}
	
	void OnDestroy()
	{
		if(ObvoRaSimState.use != null)
		{
			ObvoRaSimState.use.OnSimStateChange -= UpdateUI;
		}
	}
	
	
	void Start()
	{
		// Starting states come from the sim state before UpdateUI decides which toggles are
		// visible.
		authorToggle.initalState = ObvoRaSimState.use.isAuthoring;
		
		bigUIToggle.initalState = ObvoRaSimState.use.useBigUI;
		
		UpdateUI();
	}
	
	
	/// <summary>
	/// The author toggle is shown only when the user can access sessions; the big-UI toggle is
	/// always hidden here.
	/// </summary>
	private void UpdateUI()
	{
		if(PelteTo.User.use.userCanAccessSessions)
		{
			authorToggle.gameObject.SetActive(true);
		}
		else
		{
			authorToggle.gameObject.SetActive(false);
		}
		
		
		bigUIToggle.gameObject.SetActive(false);
	}
	
}
