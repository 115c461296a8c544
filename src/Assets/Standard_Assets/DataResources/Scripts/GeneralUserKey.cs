/*
 * Fills one row of a license-key list: title, seat count, days left, key name, ID, creation text
 * and an action button. The title and key-name setters swap product names for the brand and run
 * the text through a fixed chain of localized replacements. The count and days setters redraw only
 * on change. Clicking the row toggles an expanded view that resizes the list item. The action
 * button opens the account page, or posts a notification with the stored key ID and starts the
 * SubmitCode spinner.
 */
using UnityEngine;

public class GeneralUserKey : MonoBehaviour
{
	public UILabel myTitleComponent;	
	public UILabel myCountComponent;	
	public UILabel myDaysComponent;
	
	public UILabel myButtonLabel;
	public SetAllButtonsEnabledState myButton;
	
	public UILabel keyNameLabel;
	public UILabel keyIDLabel;
	public UILabel createdLabel;
	public UIWidget moreWidget;
	
	public string myTitle { 
		get { 
			return myTitleComponent.text; 
		} 
		set {
			// Both product names become the current brand name before any phrase is localized.
			myTitleComponent.text = value.Replace("QuareRa 3D", BrandController.use.BrandName).Replace("ObvoRa 3D", BrandController.use.BrandName);
			// Phrases already prefixed with 'for' are localized first.
			myTitleComponent.text = myTitleComponent.text.Replace("for Desktop", I2.Loc.ScriptLocalization_CS.Get("for Desktop"));
			myTitleComponent.text = myTitleComponent.text.Replace("for zSpace", I2.Loc.ScriptLocalization_CS.Get("for zSpace"));
			myTitleComponent.text = myTitleComponent.text.Replace("for Stereoscopic 3D", I2.Loc.ScriptLocalization_CS.Get("for Stereoscopic 3D"));
			
			// The lookbehind skips text preceded by 'for ', so a bare 'Desktop Key' becomes 'for
			// Desktop Key' in English while an existing 'for Desktop' is not doubled.
			myTitleComponent.text = System.Text.RegularExpressions.Regex.Replace(myTitleComponent.text, "(?<!for )Desktop", I2.Loc.ScriptLocalization_CS.Get("for Desktop"));
			myTitleComponent.text = System.Text.RegularExpressions.Regex.Replace(myTitleComponent.text, "(?<!for )zSpace", I2.Loc.ScriptLocalization_CS.Get("for zSpace"));
			myTitleComponent.text = System.Text.RegularExpressions.Regex.Replace(myTitleComponent.text, "(?<!for )Stereoscopic 3D", I2.Loc.ScriptLocalization_CS.Get("for Stereoscopic 3D"));
			
			myTitleComponent.text = myTitleComponent.text.Replace("Demo User", I2.Loc.ScriptLocalization_CS.Get("Demo User"));
			myTitleComponent.text = myTitleComponent.text.Replace("Enable", I2.Loc.ScriptLocalization_CS.Get("Enable"));
			// Several license labels collapse into the same text: Standalone maps to the localized
			// 'for Desktop', and the licensed, 30-day and expiring user labels all map to 'Demo
			// User'.
			myTitleComponent.text = myTitleComponent.text.Replace("Standalone", I2.Loc.ScriptLocalization_CS.Get("for Desktop"));
			myTitleComponent.text = myTitleComponent.text.Replace("Licensed User", I2.Loc.ScriptLocalization_CS.Get("Demo User"));
			myTitleComponent.text = myTitleComponent.text.Replace("30 Day Demo", I2.Loc.ScriptLocalization_CS.Get("Demo User"));
			myTitleComponent.text = myTitleComponent.text.Replace("CS User - Expires", I2.Loc.ScriptLocalization_CS.Get("Demo User"));
			myTitleComponent.text = myTitleComponent.text.Replace("CA User - Expires", I2.Loc.ScriptLocalization_CS.Get("Demo User"));
		} 
	}
	
	public string keyName {
		set {
			// Same chain as myTitle, applied after a localized 'Key Name: ' prefix; this property
			// has no getter.
			keyNameLabel.text = I2.Loc.ScriptLocalization_CS.Get("Key Name")+": "+value.Replace("QuareRa 3D", BrandController.use.BrandName).Replace("ObvoRa 3D", BrandController.use.BrandName);
			keyNameLabel.text = keyNameLabel.text.Replace("for Desktop", I2.Loc.ScriptLocalization_CS.Get("for Desktop"));
			keyNameLabel.text = keyNameLabel.text.Replace("for zSpace", I2.Loc.ScriptLocalization_CS.Get("for zSpace"));
			keyNameLabel.text = keyNameLabel.text.Replace("for Stereoscopic 3D", I2.Loc.ScriptLocalization_CS.Get("for Stereoscopic 3D"));
			
			keyNameLabel.text = System.Text.RegularExpressions.Regex.Replace(keyNameLabel.text, "(?<!for )Desktop", I2.Loc.ScriptLocalization_CS.Get("for Desktop"));
			keyNameLabel.text = System.Text.RegularExpressions.Regex.Replace(keyNameLabel.text, "(?<!for )zSpace", I2.Loc.ScriptLocalization_CS.Get("for zSpace"));
			keyNameLabel.text = System.Text.RegularExpressions.Regex.Replace(keyNameLabel.text, "(?<!for )Stereoscopic 3D", I2.Loc.ScriptLocalization_CS.Get("for Stereoscopic 3D"));
			
			keyNameLabel.text = keyNameLabel.text.Replace("Demo User", I2.Loc.ScriptLocalization_CS.Get("Demo User"));
			keyNameLabel.text = keyNameLabel.text.Replace("Enable", I2.Loc.ScriptLocalization_CS.Get("Enable"));
			keyNameLabel.text = keyNameLabel.text.Replace("Standalone", I2.Loc.ScriptLocalization_CS.Get("for Desktop"));
			keyNameLabel.text = keyNameLabel.text.Replace("Licensed User", I2.Loc.ScriptLocalization_CS.Get("Demo User"));
			keyNameLabel.text = keyNameLabel.text.Replace("30 Day Demo", I2.Loc.ScriptLocalization_CS.Get("Demo User"));
			keyNameLabel.text = keyNameLabel.text.Replace("CS User - Expires", I2.Loc.ScriptLocalization_CS.Get("Demo User"));
			keyNameLabel.text = keyNameLabel.text.Replace("CA User - Expires", I2.Loc.ScriptLocalization_CS.Get("Demo User"));
		}
	}
	public string keyID {
		set {
			keyIDLabel.text = I2.Loc.ScriptLocalization_CS.Get("Key ID")+": "+value;
			// The raw ID is kept, without its label, for the activate and reclaim notifications.
			uniqueKeyID = value;
		}
	}	
	public string created {
		set {
			createdLabel.text = "Created: "+value;
		}
	}
	
	private bool _showMore;
	public bool showMore {
		get {
			return _showMore;
		}
		set {
			// Only a change resizes the row: 66 high when expanded, 24 when collapsed, through the
			// ExpandoList_Item found in Awake.
			if(value != _showMore) {
				_showMore = value;
				if(_showMore) {
					myELItem.height = 66;
					moreWidget.gameObject.SetActive(true);
				}
				else {
					myELItem.height = 24;
					moreWidget.gameObject.SetActive(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Starts at -2, so a first assignment of any other value, even -1, redraws; assigning -2 first
	/// leaves the label as authored.
	/// </summary>
	private int _myCount = -2;
	public int myCount { get { return _myCount; } 
		set {
			if(value != _myCount) {
				_myCount = value;
				// Any negative count shows a gray NA; zero and above show the number in white.
				if(_myCount < 0) {
					myCountComponent.text = "NA";
					myCountComponent.color = Color.gray;
				}
				else {
					myCountComponent.text = _myCount.ToString();
					myCountComponent.color = Color.white;
				}
			}
		}
	}
	
	private int _daysLeft = -2;
	public int daysLeft { get { return _daysLeft; } 
		set {
			if(value != _daysLeft) {
				_daysLeft = value;
				// Negative shows a gray NA, 0 a red localized Expired, 1 the unlocalized '1 Day',
				// and 5 shows '5' followed by the localized 'days'.
				if(_daysLeft < 0) {
					myDaysComponent.text = "NA";
					myDaysComponent.color = Color.gray;
				}
				else if(_daysLeft == 0) {
					myDaysComponent.text = I2.Loc.ScriptLocalization_CS.Get("Expired");
					myDaysComponent.color = Color.red;
				}
				else if(_daysLeft == 1) {
					myDaysComponent.text = "1 Day";
					myDaysComponent.color = Color.white;
				}
				else {
					myDaysComponent.text = _daysLeft.ToString()+" "+I2.Loc.ScriptLocalization_CS.Get("days");
					myDaysComponent.color = Color.white;
				}
			}
		}
	}
	
	public string buttonText { get { return myButtonLabel.text; } set { myButtonLabel.text = value; } }
	/// <summary>
	/// Write-only pass-throughs to the button component.
	/// </summary>
	public bool buttonIsEnabled { set { myButton.SetButtonsEnabled(value); } }
	public bool showButton { set { myButton.gameObject.SetActive(value); } }
	
	public enum KeyButtonAction { None, ManageAccount, ActivateKey, ReclaimKey }
	
	public KeyButtonAction buttonAction = KeyButtonAction.None;
	
	

	/// <summary>
	/// Set only by keyID; until then it is null, and the notifications would carry that.
	/// </summary>
	private string uniqueKeyID;
	
	private UIWidget myWidget;
	private ExpandoList_Item myELItem;
	
	void Awake() {
		myWidget = GetComponent<UIWidget>();
		myELItem = GetComponent<ExpandoList_Item>();
	}
	
	void OnClick() {
		showMore = !showMore;
	}
	
	private SubmitCode submitCode;
	/// <summary>
	/// Finds the scene's SubmitCode on the first activate or reclaim click and caches it in
	/// submitCode.
	/// </summary>
	void GetSubmitCode() {
		submitCode = FindObjectOfType(typeof(SubmitCode)) as SubmitCode;
	}
	
	public void OnActionClick() {
		if(buttonAction == KeyButtonAction.ManageAccount) {
			// In the web player the page opens in a new window through JavaScript; elsewhere
			// OpenURL hands it to the system.
			if(Application.isWebPlayer)
				Application.ExternalEval("window.open('http://account.example','_blank')");
			else
			Application.OpenURL("http://account.example");
		}
		else if(buttonAction == KeyButtonAction.ActivateKey) {
			// The notification is posted before the spinner starts.
			NotificationCenter.DefaultCenter().PostNotification(this, "ActivateKeyCode", uniqueKeyID);
			if(submitCode == null)
				GetSubmitCode();
			
			submitCode.ResetFeedbackAndStartSpinner();
		}
		else if(buttonAction == KeyButtonAction.ReclaimKey) {
			// Reclaim follows the same steps as activate, with a different notification name.
			NotificationCenter.DefaultCenter().PostNotification(this, "ReclaimKey", uniqueKeyID);
			if(submitCode == null)
				GetSubmitCode();
			
			submitCode.ResetFeedbackAndStartSpinner();
		}
	}
	
	

}
