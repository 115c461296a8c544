/*
 * Slides a panel in from an offset position on start, then on the next frame creates one slice rig
 * per controller metadata entry under the scene root. SlideOutAndDie reverses the slide and
 * destroys the panel once the ease time has passed, and the close button hands off to the
 * controller's CloseSet.
 */
using UnityEngine;
using System.Collections;

namespace MelreVan
{
	public class DicomUIPanel : MonoBehaviour
	{
		public float easeTime = 0.5f;
		public iTween.EaseType easeType = iTween.EaseType.easeInOutCubic;
	
		Vector3 outPosition = new Vector3(-600, 0, 0);
	
		public void SlideOutAndDie()
		{
			iTween.MoveTo(gameObject, iTween.Hash(
				"position", outPosition,
				"time", easeTime, 
				"easetype", easeType,
				"islocal", true));
	
			// Uses the same easeTime as the tween, so the slide finishes before the object is
			// destroyed.
			Invoke("Die", easeTime);
		}

		public void ClickOnX()
		{
			DicomController.use.CloseSet();
		}
	
		void Die()
		{
			GameObject.Destroy(gameObject);
		}

		public void MakeSliceRig( MelreVanMeta dicomMeta )
		{
			GameObject go = GameObject.Instantiate( DicomController.use.dicomSlicePrefab ) as GameObject;
			go.transform.parent = DicomController.use.sceneRoot;
			DicomSliceRig dsr = go.GetComponent<DicomSliceRig>();
			// The rig's setter applies the stored pose to the new instance.
			dsr.melreVanMeta = dicomMeta;
		}

		IEnumerator Start()
		{
			iTween.MoveFrom(gameObject, iTween.Hash(
				"position", outPosition,
				"time", easeTime, 
				"easetype", easeType,
				"islocal", true));
	
			yield return null;
	
			foreach (MelreVanMeta dicomMeta in DicomController.use.dicomMetas)
			{ MakeSliceRig(dicomMeta); }
		}
	}
}
