/*
 * Shows or hides an animation interface in step with a scene object controller: Awake subscribes
 * to its events and creates the interface, a list change activates it when the first queued name
 * matches this object's asset name, and a list clear deactivates it.
 */
using UnityEngine;

public class AnimationInterfaceState : MonoBehaviour
{
	private AnimationGUI_Rigged myAnimationInterface;
	private string myAssetName = string.Empty;
	
	void Awake ()
	{
		PelteTo.SceneObjectController.use.OnActiveListChange += HandleOnActiveListChange;
		PelteTo.SceneObjectController.use.OnListClear += HandleOnListClear;
		myAnimationInterface = ContentInterfaceManager.use.AddAnimation();
		myAnimationInterface.Initialize( gameObject );
	}
	
	void OnDestroy ()
	{
		if (PelteTo.SceneObjectController.use == null)
			return;
		PelteTo.SceneObjectController.use.OnActiveListChange -= HandleOnActiveListChange;
		PelteTo.SceneObjectController.use.OnListClear -= HandleOnListClear;
	}
	
	void Update ()
	{
	}
	
	void HandleOnActiveListChange()
	{
		if(myAnimationInterface == null)
			return;
		
		// Looked up on the first change event and cached.
		if(myAssetName == string.Empty)
			myAssetName = GetComponent<AssetName>().assetName;
		
		if(PelteTo.SceneObjectController.use.objectToSetActive.Count > 0)
		{
			// Only the first queued entry counts, cut at its first tab: "Chair\tx" yields "Chair".
			string nextAssetName = PelteTo.SceneObjectController.use.objectToSetActive[0].Split('\t')[0];
			bool isActive = myAnimationInterface.gameObject.activeSelf;
			if(nextAssetName == myAssetName && isActive == false)
				SetState(true);
		}
	}
	
	void HandleOnListClear()
	{
		SetState(false);
	}
	
	void SetState(bool state)
	{
		myAnimationInterface.gameObject.SetActive(state);
	}
}
