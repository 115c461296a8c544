using UnityEngine;
using System.Collections;

/// <summary>
/// Processes the visibility of our interface based on the existance and value of the 
/// visible item.
/// </summary>
public class MechanicalInterfaceState : MonoBehaviour 
{
	private string myAssetName = string.Empty;
	
	public delegate void SetInterfaceState(bool state);
	
	public CSGauge mainGauge;
	
	public SetInterfaceState SetState;
	
	private bool setInitialValue = false;
	
	public string AssetName
	{
		get
		{
			if (myAssetName == string.Empty)
			{
				//get and set my asset name
				var an = GetComponent<AssetName>();
				if (an == null)
				{
					an = transform.parent.GetComponent<AssetName>();
					if (an == null)
					{
						Debug.LogError ("MechanicalInterfaceState - " + "Cannot find AssetName component on model");
						return string.Empty;
					}
				}
				
				myAssetName = an.assetName;
			}
			
			return myAssetName;
		}
	}
	
	void Awake()
	{
		PelteTo.SceneObjectController.use.OnActiveListChange += HandleOnActiveListChange;
		PelteTo.SceneObjectController.use.OnListClear += HandleOnListClear;
	}
	
	void OnDestroy()
	{
		if (PelteTo.SceneObjectController.use == null)
			return;
		PelteTo.SceneObjectController.use.OnActiveListChange -= HandleOnActiveListChange;
		PelteTo.SceneObjectController.use.OnListClear -= HandleOnListClear;
	}
	
	void Start()
	{
		StartCoroutine(WaitAndInitializeValue());
	}
	
	IEnumerator WaitAndInitializeValue()
	{
		while (!setInitialValue)
		{
			if (mainGauge != null)
			{	
				yield return new WaitForSeconds(3);
				mainGauge.UpdateGaugeSmooth_Percent(0.15f);
				setInitialValue = true;
				yield break;
			}
			
			yield return null;
		}
	}

	/// <summary>
	/// Handles the on active list change.
	/// </summary>
	private void HandleOnActiveListChange()
	{
		if (mainGauge == null)
		{
			//gauges normally arnt initialized at start, so do a null chek here
			return;
		}
		
		if (AssetName == string.Empty)
		{
			return;
		}
		
		if (PelteTo.SceneObjectController.use.objectToSetActive.Count > 0)
		{
			string assetName = PelteTo.SceneObjectController.use.objectToSetActive[0].Split('\t')[0];
			bool inInterface = mainGauge.gameObject.activeSelf;
			if (assetName == AssetName && inInterface == false)
			{
				SetState(true);
			}
		}
	}

	/// <summary>
	/// Handles the on list clear.
	/// </summary>
	private void HandleOnListClear()
	{
		if (mainGauge == null)
			return;
		SetState(false);
	}
}
