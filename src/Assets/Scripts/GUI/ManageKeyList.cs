/*
 * Builds a scrolling list of license-key rows from the user's keychain and rebuilds it when
 * KeyModel raises its list-change event or a login or refresh notification arrives. MakeKeyList
 * destroys the rows it made last time, filters the keychain through IsUserKey and IsHardwareKey,
 * then adds one prefab row per key under the expandable list. GetKeyTitle and SetButtonState fill
 * each row's title and button. Which key type ids count depends on whether ProductManager reports
 * CyberAssist or another product. createdKeys is the state shared between rebuilds, so the next
 * rebuild can remove the old rows.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using PelteTo;
using I2.Loc;
using VELLANEX.Security;

public class ManageKeyList : MonoBehaviour {
	
	public GameObject generalKeyPrefab;
	public GameObject noKeysWarning;
	public ExpandoList_Container applicableKeysList;

	UIScrollView myScrollView;
	UILabel myLabel;

	/// <summary>
	/// Rows made by the last rebuild, kept so that the next MakeKeyList can destroy them before
	/// adding new ones.
	/// </summary>
	List<GeneralUserKey> createdKeys = new List<GeneralUserKey>();

	int gap = 3;

	public void ToggleApplicableKeyList(){
		applicableKeysList.ToggleListVisibility();
	}


	void Awake(){
		myScrollView = GetComponent<UIScrollView>();
		// Subscribed in Awake and removed in OnDestroy, so key-model changes rebuild the list
		// while this object exists.
		KeyModel.use.OnKeyListChange += RefreshKeyList;
	}

	void Start () {
		// Each notification name matches a method of this class, and OnDestroy removes the same
		// three names.
		NotificationCenter.DefaultCenter().AddObserver(this, "LoginIsSeccessful");
		NotificationCenter.DefaultCenter().AddObserver(this, "SubmitKeyCodeSuccess");
		NotificationCenter.DefaultCenter().AddObserver(this, "RefreshKeyList");

		// If the user is not yet authenticated, the first build waits for the LoginIsSeccessful
		// notification.
		if(User.use.userIsAuthenticated) MakeKeyList();

		applicableKeysList.OnListChange += HandleOnListChange;
	}

	void OnDestroy(){
		NotificationCenter.DefaultCenter().RemoveObserver(this, "LoginIsSeccessful");
		NotificationCenter.DefaultCenter().RemoveObserver(this, "SubmitKeyCodeSuccess");
		NotificationCenter.DefaultCenter().RemoveObserver(this, "RefreshKeyList");
		KeyModel.use.OnKeyListChange -= RefreshKeyList;
	}

	void HandleOnListChange ()
	{
		// When the expandable list grows or shrinks, the view is moved back to the start and the
		// scrollbars are recomputed for the new content size.
		myScrollView.ResetPosition();
		myScrollView.UpdateScrollbars(true);
	}

	void LoginIsSeccessful(){
		MakeKeyList();
	}

	void RefreshKeyList(){
		MakeKeyList();
	}

	void MakeKeyList(){
		// The scroll position is reset before the rows are destroyed and again after new rows are
		// added, so the view fits the rebuilt content.
		myScrollView.ResetPosition();

		// destroy all key GUI elements(child is not destroyed in the scene)
		foreach (GeneralUserKey key in createdKeys) {
			// Destroyed Unity objects compare equal to null, so rows already removed elsewhere are
			// skipped instead of being destroyed twice.
			if(key != null && key.gameObject != null){
				Destroy(key.gameObject);
			}
		}
		createdKeys.Clear();

		List<KeyData> applicableKeys = new List<KeyData>();
		// The out call replaces the list made on the line above.
		MakeApplicableKeyList_v2(out applicableKeys);

		Debug.Log("applicableKeys count: " + applicableKeys.Count);

		// Check applicableKeyCount
		if(applicableKeys.Count <= 0) {
			// An empty result shows the warning. The warning object is optional, so a null
			// reference is skipped.
			if(noKeysWarning != null) { noKeysWarning.SetActive(true); }
		}else{
			if(noKeysWarning != null) { noKeysWarning.SetActive(false); }
			foreach (KeyData applicableKey in applicableKeys) {
				// If the container is missing, no rows are added, but the warning stays hidden
				// because keys were found.
				if(applicableKeysList != null && applicableKeysList.gameObject != null) {
					MakeKeyGUI( applicableKeysList.gameObject, applicableKey);
				}
			}
		}
		
		myScrollView.ResetPosition();
	}

	void MakeKeyGUI(GameObject parent, KeyData caKey){
		// Instantiates the prefab as a child of parent, so it appears inside the expandable list.
		GameObject newChild = NGUITools.AddChild(parent, generalKeyPrefab);
		GeneralUserKey script = newChild.GetComponent<GeneralUserKey>();

		script.keyName = caKey.keyTypeName;
		script.keyID = caKey.uniqueId.ToString();
		script.created = caKey.registerDateTime.ToString();

		script.myTitle = GetKeyTitle(caKey);

		script.daysLeft = caKey.GetDaysLeft();

		// -1 means: Unlimited
		script.myCount = (caKey.hasLimitedSeats) ? caKey.maxSeats : -1;
		SetButtonState(script, caKey);
		// Stored so that the next rebuild destroys this row.
		createdKeys.Add(script);
	}
	
	/// <summary>
	/// Maps the key's type id to a display title, using one table for non-CyberAssist products and
	/// another for CyberAssist. A type outside the active table returns "NA". For example, a
	/// CAStandalone key shown under a non-CyberAssist product gets "NA".
	/// </summary>
	string GetKeyTitle(KeyData caKey){
		if (ProductManager.use.product != ProductManager.Product.CyberAssist) {
			if(caKey.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.CSStandalone)){
				return "Standalone";
			}else if(caKey.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.VREnabled_CS)){
				return "Enable Stereoscopic 3D";
			}else if(caKey.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.zSpaceEnabled_CS)){
				return "Enable zSpace";
			}else if(caKey.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.CSUser_Expires)){
				return "Licensed User";
			}else if(caKey.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.Demo_30Day)){
				return "Demo User";
			}

			return "NA";
		}

		if(caKey.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.CAStandalone) || 
		   caKey.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.CAStandalone_Floating)){
			return "Standalone";
		}else if(caKey.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.VREnabled) ||
		         caKey.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.VREnabled_Floating)){
			return "Enable Stereoscopic 3D";
		}else if(caKey.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.zSpaceEnabled) || 
		         caKey.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.zSpaceEnabled_Floating)){
			return "Enable zSpace";
		}else if(caKey.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.CAUser_Eternal) || 
		         caKey.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.CAUser_Expires)){
			return "Licensed User";
		}else if(caKey.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.Demo_30Day)){
			return "Demo User";
		}else if(caKey.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.Zenvilin_Trial)){
			return "Demo User (Zenvilin)";
		}else if(caKey.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.Zenvilin_OneYear)){
			return "Annual User";
		}else if(caKey.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.Zenvilin_Subscription)){
			return "Monthly User";
		}

		return "NA";
	}
	
	/// <summary>
	/// Keeps the keychain order and every key that IsUserKey or IsHardwareKey accepts. All three
	/// daysLeft branches add the key, so daysLeft does not change which keys are listed.
	/// </summary>
	void MakeApplicableKeyList_v2(out List<KeyData> applicableKeys){
		applicableKeys = new List<KeyData>();

		foreach (KeyData caKey in KeyModel.use.userKeychain) {
			if(IsUserKey(caKey) || IsHardwareKey(caKey)){
				int daysLeft = caKey.GetDaysLeft();

				if(daysLeft < 0) {
					// Recently Expired| Hardware not reclaimed
					applicableKeys.Add(caKey);
				}else if(daysLeft == 0) {
					// Today is last day | Hardware not reclaimed
					applicableKeys.Add(caKey);
				}else{
					// Buy | Years | Month | Trial | Hardware is Reclaimed
					applicableKeys.Add(caKey);
				}
			}
		}
	}
	
	/// <summary>
	/// A user key is a key whose type id is in the active product's list. Demo_30Day counts under
	/// both products.
	/// </summary>
	bool IsUserKey(KeyData caKey){
		// Check ProductManager is enabled
		if(ProductManager.use.product != ProductManager.Product.CyberAssist){
			// CyberStudio Key Types
			if( 
			   caKey.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.Demo_30Day) ||
			   caKey.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.CSUser_Expires)
			   ){
				return true;
			}
			return false;
		}

		// CyberAssist KeyTypes
		if( 
		   caKey.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.Zenvilin_Subscription) ||
		   caKey.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.Zenvilin_OneYear) ||
		   caKey.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.Zenvilin_Trial) ||
		   caKey.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.Demo_30Day) ||
		   caKey.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.CAUser_Eternal) ||
		   caKey.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.CAUser_Expires)
		   ){
			return true;
		}
		
		return false;
	}

	bool IsHardwareKey(KeyData caKey){
		// Check for filtered KeyIDs
		if(KeyModel.use != null){
			// The filterKeyID list is checked before the product tables. A type id in it counts as
			// a hardware key under any product, even if no table lists it.
			foreach(int filterKey in KeyModel.use.filterKeyID){
				if(caKey.keyTypeId == filterKey){
					return true;
				}
			}
		}

		// Check ProductManager is enabled
		if(ProductManager.use.product != ProductManager.Product.CyberAssist){
			// CyberStudio Key Types
			if( 
			   caKey.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.CSStandalone) ||
			   caKey.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.VREnabled_CS) ||
			   caKey.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.zSpaceEnabled_CS)
			   ){
				return true;
			}
			return false;
		}

		// CyberAssist KeyTypes
		if( 
		   caKey.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.CAStandalone) ||
		   caKey.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.CAStandalone_Floating) ||
		   caKey.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.VREnabled) ||
		   caKey.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.VREnabled_Floating) ||
		   caKey.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.zSpaceEnabled) ||
		   caKey.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.zSpaceEnabled_Floating)
		   ){
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// The checks run in order: the three Zenvilin types are matched before the floating-key test,
	/// and anything else gets no button. Branches that leave buttonText unset keep the fresh row's
	/// own value.
	/// </summary>
	void SetButtonState(GeneralUserKey keyGUI, KeyData key){
		// Zenvilin_Trial
		if(key.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.Zenvilin_Trial)){
			keyGUI.showButton = true;
			keyGUI.buttonIsEnabled = true;
			keyGUI.buttonText = "Buy Now";
			keyGUI.buttonAction = GeneralUserKey.KeyButtonAction.ManageAccount;
		}
		// Zenvilin_Subscription
		else if(key.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.Zenvilin_Subscription)){
			keyGUI.showButton = true;
			keyGUI.buttonIsEnabled = true;
			// A subscription with zero days left shows "Update" instead of "Manage".
			if(key.GetDaysLeft() == 0) {
				keyGUI.buttonText = "Update";
			}else{
				keyGUI.buttonText = "Manage";
			}
			keyGUI.buttonAction = GeneralUserKey.KeyButtonAction.ManageAccount;
		}
		// Zenvilin_OneYear
		else if(key.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.Zenvilin_OneYear)){
			keyGUI.showButton = false;
			keyGUI.buttonIsEnabled = false;
			keyGUI.buttonAction = GeneralUserKey.KeyButtonAction.None;
		}
		// Floating Key
		else if(KeyTypeIdLookup.use.IsFloatingKeyType(key.keyTypeId)) {
			// On PC, floating keys get no button. On other platforms, a key KeyModel reports as a
			// held hardware key gets "Return". Otherwise a key with zero days left gets no button,
			// and any other key gets "Activate".
			if(ApplicationVariables.use.osPlatform != ApplicationVariables.OSPlatform.PC) {
				if(KeyModel.use.HasHardwareKey(key.uniqueId)) {
					keyGUI.showButton = true;
					keyGUI.buttonIsEnabled = true;
					keyGUI.buttonText = ScriptLocalization_CS.Get("Return");
					keyGUI.buttonAction = GeneralUserKey.KeyButtonAction.ReclaimKey;
				}else if(key.GetDaysLeft() == 0) {
					keyGUI.showButton = false;
					keyGUI.buttonIsEnabled = false;
					keyGUI.buttonText = string.Empty;
					keyGUI.buttonAction = GeneralUserKey.KeyButtonAction.None;
				}else{
					keyGUI.showButton = true;
					keyGUI.buttonIsEnabled = true;
					keyGUI.buttonText = ScriptLocalization_CS.Get("Activate");
					keyGUI.buttonAction = GeneralUserKey.KeyButtonAction.ActivateKey;
				}
			}else{
				keyGUI.showButton = false;
				keyGUI.buttonIsEnabled = false;
				keyGUI.buttonAction = GeneralUserKey.KeyButtonAction.None;
			}
		}
		// Default (No Action)
		else{
			keyGUI.showButton = false;
			keyGUI.buttonIsEnabled = false;
			keyGUI.buttonAction = GeneralUserKey.KeyButtonAction.None;
		}
	}

	void SubmitKeyCodeSuccess(){
		// This does not rebuild the list itself. It posts "RefreshLogin" for other listeners.
		NotificationCenter.DefaultCenter().PostNotification(this, "RefreshLogin");
	}
}
