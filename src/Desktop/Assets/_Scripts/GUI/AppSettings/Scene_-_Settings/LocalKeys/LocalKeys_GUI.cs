/*
 * Builds one feedback row for each supported key in KeyModel.use.hardwareKeychain and stacks the
 * rows downward under this object. Each key's type ID is mapped to a title, and
 * Product.CyberSurgeon builds accept a different set of type IDs; keys of any other type are
 * skipped. Each row also gets an expiration text and color and a key ID with its last five
 * characters masked. All of these are handed to the LocalKeyFeedback component on the cloned
 * prefab.
 */
using UnityEngine;

using VELLANEX.Security;

public class LocalKeys_GUI : MonoBehaviour {
	public GameObject LocalKeyFeedbackPrefab;
	public GameObject feedback;
	UIWidget myWidget;
	
	//------------------------------------------------------------
	void Start()
	{
		// Position of the first row; each added row moves this down by its own height plus 5
		// units.
		Vector3 curPos = new Vector3(0, -27, 0);
		
		myWidget = GetComponent<UIWidget>();
		
		foreach (KeyData key in KeyModel.use.hardwareKeychain)
		{
			
			string title = string.Empty;
			// CyberSurgeon builds accept one type ID per feature, while other builds accept both a
			// fixed ID and a _Floating ID for each feature.
			if (PelteTo.ProductManager.use.product == PelteTo.ProductManager.Product.CyberSurgeon)
			{
				if (key.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.CSStandalone))
				{
					title = "Authorized for Standalone";
				}
				else if (key.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.VREnabled_CS))
				{
					title = "Authorized for Stereoscopic 3D";
				}
				else if (key.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.zSpaceEnabled_CS))
				{
					title = "Authorized for zSpace";
				}
				else
				{
					// can't support this key;
					continue;
				}
			}
			else
			{
				if (key.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.CAStandalone) ||
				    key.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.CAStandalone_Floating))
				{
					title = "Authorized for Standalone";
				}
				else if (key.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.VREnabled) ||
				         key.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.VREnabled_Floating))
				{
					title = "Authorized for Stereoscopic 3D";
				}
				else if ( key.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.zSpaceEnabled) ||
				         key.keyTypeId == KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.zSpaceEnabled_Floating))
				{
					title = "Authorized for zSpace";
				}
				else
				{
					// can't support this key;
					continue;
				}
			}
			
			// A key without an expiration date keeps the green 'Expires: NA' text.
			string exp = "Expires: NA";
			Color expColor = Color.green;
			if (key.hasExpirationDate)
			{
				System.DateTime expDate = key.expirationDateTime;
				// fri nov 21 2014
				string format = "MMM d yyyy";
				string expDateString = expDate.ToString(format);
				
				System.TimeSpan timeToExpiration = expDate.Subtract(System.DateTime.Now);
				// The cast truncates toward zero. 0.5 days left gives 0 ('today', red), 1.9 gives
				// 1 ('tomorrow', yellow), 29.5 gives 29 (yellow) and 30.2 gives 30 (green). A key
				// that expired less than a full day ago also truncates to 0 and reads 'today'.
				int days = (int)timeToExpiration.TotalDays;
				if ( days < 0)
				{
					exp = "Expired on " + expDateString;
					expColor = Color.red;
				}
				else if (days == 0)
				{
					exp = "Expires today (" + expDateString + ")";
					expColor = Color.red;
				}
				else if (days == 1)
				{
					exp = "Expires tomorrow (" + expDateString + ")";
					expColor = Color.yellow;
				}
				else
				{
					exp = "Expires in " + days + " days (" + expDateString + ")";
					if (days<30)
					{
						expColor = Color.yellow;
					}
				}
			}
			
			string id = key.uniqueId;
			// Replaces the last five characters with asterisks. The ID must be at least five
			// characters long, or Remove throws.
			id = id.Remove(id.Length-5, 5) + "*****";
			string foo = "Key ID: " + id;
			
			GameObject clone = (GameObject)GameObject.Instantiate(LocalKeyFeedbackPrefab);
			LocalKeyFeedback feed = clone.GetComponent<LocalKeyFeedback>();
			feed.titleStr = title;
			feed.expStringColor = expColor;
			feed.expString = exp;
			feed.idStr = id;
			feed.myKey = key;
			
			// The row is parented under this transform first, so the scale, rotation and position
			// that follow are set in this panel's local space.
			clone.transform.parent = transform;
			clone.transform.localScale = Vector3.one;
			clone.transform.localRotation = Quaternion.identity;
			clone.transform.localPosition = curPos;
			
			UIWidget cloneWidget = clone.GetComponent<UIWidget>();
			curPos.y -= cloneWidget.height + 5;
			
			// The feedback object is hidden as soon as at least one supported key has produced a
			// row.
			feedback.SetActive(false);
		}
	}
	
}
