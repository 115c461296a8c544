/*
 * Shows and edits the session title held by PelteTo.SessionManager in a UIInput, and shows a
 * localized title when a localization key for it exists. Session-parameter changes and language
 * changes both rerun the lookup. Submitting, including losing selection, writes the title back and
 * registers an undo with the value held when the input was selected; Escape restores that value.
 */
using UnityEngine;

using I2.Loc;

public class DisplaySessionTitle : MonoBehaviour 
{
	public UI_HideTextboxHint myHint;

	private UIInput _myInput;
	private UIButton _myButton;

	private string _storedValue = string.Empty;
	
	private string localizationID = "-1";

	private void Start()
	{
		_myButton = GetComponent<UIButton>();
		_myInput = GetComponent<UIInput>();
		
		NotificationCenter.DefaultCenter().AddObserver(this, "RestoreSessionTitle");
		NotificationCenter.DefaultCenter().AddObserver(this, "NewLanguageSelected");

		PelteTo.SessionManager.use.OnSessionParametersChange += HandleOnSessionParametersChange;
		PresenterController.use.OnEditingStateChange += HandleOnEditingStateChange;

		Invoke ("HandleOnEditingStateChange", 0.1f);
	}

	private void HandleOnSessionParametersChange()
	{
		bool isLocalized = false;
		// The first lookup passes true; a blank result retries with false.
		localizationID = ScriptLocalization_CS.GetKeyFromEnglishTerm(PelteTo.SessionManager.use.currentSessionTitle, true);
		if(localizationID.Trim().Length <= 0)
		{
			localizationID = ScriptLocalization_CS.GetKeyFromEnglishTerm(PelteTo.SessionManager.use.currentSessionTitle,false);
		}

		// A key of "-1" is treated like a blank key: both fall back to the raw title below.
		if(localizationID != "-1" && localizationID.Trim().Length > 0)
		{
			string sessionTitle = ScriptLocalization_CS.Get(localizationID);

			// A lookup that returns the key itself counts as no translation.
			if(sessionTitle != localizationID)
			{
				isLocalized = true;
				_myInput.value = sessionTitle;
				_storedValue = sessionTitle;
			}
		}

		if(!isLocalized)
		{
			_myInput.value = PelteTo.SessionManager.use.currentSessionTitle;
			_storedValue = PelteTo.SessionManager.use.currentSessionTitle;
		}

		myHint.TriggerUpdate();
	}

	private void OnPress()
	{
		// Selection is deferred by 0.1 s through SetInputSelected.
		Invoke("SetInputSelected", 0.1f);
	}
	
	private void OnClick()
	{
		Invoke("SetInputSelected", 0.1f);
	}
	
	private void SetInputSelected()
	{
		_myInput.isSelected = true;
	}

	public void OnSubmit()
	{
		if(_storedValue != _myInput.value)
		{
			NotificationCenter.DefaultCenter().PostNotification(this, "NewSessionTitleSubmitted", _myInput.value);
		}

		if(PelteTo.SessionManager.use.currentSessionTitle != _myInput.value)
		{
			// The undo is created before the new title is stored, and it captures the value from
			// when the input was selected.
			PelteTo.SessionTitle_Undo newUndo = new PelteTo.SessionTitle_Undo(_storedValue);
			newUndo.RegisterUndo();
		}

		PelteTo.SessionManager.use.currentSessionTitle = _myInput.value;

		_storedValue = _myInput.value;
		UICamera.selectedObject = null;
	}

	private void RestoreSessionTitle(Notification n)
	{
		// Updates _storedValue as well, so Escape and the change check in OnSubmit both use the
		// restored title.
		string savedTitle = (string)n.data;

		if(PelteTo.SessionManager.use.currentSessionTitle != savedTitle)
		{
			PelteTo.SessionManager.use.currentSessionTitle = savedTitle;
			_storedValue = savedTitle;
		}
	}

	private void OnSelect(bool selected)
	{
		if(selected)
		{
			_storedValue = _myInput.value;
		}
		else
		{
			OnSubmit();
		}
	}

	private void OnKey(KeyCode code)
	{
		if(code == KeyCode.Escape)
		{
			_myInput.value = _storedValue;
		}
	}

	private void HandleOnEditingStateChange()
	{
		if(PresenterController.use.isEditing)
		{
			_myButton.isEnabled = true;
			myHint.gameObject.SetActive(true);
		}
		else
		{
			if(UICamera.selectedObject == _myInput.gameObject)
			{
				UICamera.selectedObject = null;
			}

			_myButton.isEnabled = false;
			myHint.gameObject.SetActive(false);
		}
	}

	private void NewLanguageSelected(Notification n)
	{
		// Reruns the lookup so the title shows in the newly selected language.
		HandleOnSessionParametersChange();
	}

	private void OnDestroy()
	{
		if(PelteTo.SessionManager.use != null)
		{
			PelteTo.SessionManager.use.OnSessionParametersChange -= HandleOnSessionParametersChange;
		}
		
		if(PresenterController.use != null)
		{
			PresenterController.use.OnEditingStateChange -= HandleOnEditingStateChange;
		}

		NotificationCenter.DefaultCenter().RemoveObserver(this, "NewLanguageSelected");
	}
}
