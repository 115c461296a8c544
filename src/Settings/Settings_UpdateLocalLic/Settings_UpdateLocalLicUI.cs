/*
 * On a local install, lists the hardware keys whose type is in the key filter. Each key becomes
 * one line made of its type name, with brand names swapped and set phrases localized, followed by
 * the days left. The expando under the label grows by 16 units per line. On a non-local install
 * the whole list item is hidden. Start must fetch the NestedExpando before the first UpdateUI, and
 * later redraws come from the shared OnChange event.
 */
using UnityEngine;
using System;

using VELLANEX;

public class Settings_UpdateLocalLicUI : MonoBehaviour {

	public UILabel keyFeedback;


	public GameObject localKeysListItem;
	/// <summary>
	/// Fetched in Start from the keyFeedback label. UpdateUI uses it without a null check.
	/// </summary>
	private NestedExpando nestedExpandoForKeylist;

	private void UpdateUI () {
		if(PelteTo.ApplicationVariables.isLocal) {
			localKeysListItem.SetActive(true);

			int deviceCount = 0;
			int keyCount = 0;
			string keystring = string.Empty;

			foreach ( VELLANEX.Security.KeyData keyVal in VELLANEX.Security.KeyModel.use.hardwareKeychain ) {
				
				// Keys whose type id is not in filterKeyID are left out of the text and the count.
				if (!VELLANEX.Security.KeyModel.use.filterKeyID.Contains (keyVal.keyTypeId)) {
					continue;
				}

				if (keyCount > 0) {
					keystring += "\n";
				}

				// These Replace calls run over the whole text built so far, not only the line
				// being added.
				keystring += keyVal.keyTypeName.Replace("QuareRa 3D", BrandController.use.BrandName).Replace("ObvoRa 3D", BrandController.use.BrandName);
				keystring = keystring.Replace("for Desktop", I2.Loc.ScriptLocalization_CS.Get("for Desktop"));
				keystring = keystring.Replace("for zSpace", I2.Loc.ScriptLocalization_CS.Get("for zSpace"));
				keystring = keystring.Replace("for Stereoscopic 3D", I2.Loc.ScriptLocalization_CS.Get("for Stereoscopic 3D"));
				keystring = keystring.Replace("Demo User", I2.Loc.ScriptLocalization_CS.Get("Demo User"));
				keystring = keystring.Replace("Enable", I2.Loc.ScriptLocalization_CS.Get("Enable"));
				keystring += " - ";
				keystring += keyVal.GetDaysLeft().ToString();
				keystring += " "+ I2.Loc.ScriptLocalization_CS.Get("Days Left");
				keyCount++;
				deviceCount++;
			}


			// keyCount and deviceCount always rise together here. For example, three matching keys
			// give baseHeight 16 * 3 = 48. With no keys, a single line reads "No Local Keys" at
			// height 16.
			if (deviceCount <= 0) {
				keyFeedback.text = "No Local Keys";
				nestedExpandoForKeylist.baseHeight = 16;
			} else {
				keyFeedback.text = keystring;
				nestedExpandoForKeylist.baseHeight = 16 * deviceCount;
			}
			// Called after baseHeight changes, so the expando resizes to the new height.
			nestedExpandoForKeylist.TriggerUpdate();

		
		} else {
			localKeysListItem.SetActive(false);
		}

	}

////////////
// UNITY FUNCS
//////////// START/AWAKE

	void Start () {
		nestedExpandoForKeylist = keyFeedback.GetComponent<NestedExpando>();
		PelteTo.ApplicationVariables.use.OnChange += UpdateUI;
		UpdateUI();
	}

////////////
// UNITY FUNCS
//////////// ON DESTROY

	void OnDestroy () {
		if(PelteTo.ApplicationVariables.use != null ) {
			PelteTo.ApplicationVariables.use.OnChange -= UpdateUI;
		}
	}

}
