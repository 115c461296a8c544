/*
 * Holds a named list of DHLink_v2 joints and reads or changes each link's joint value (movement)
 * by name, plus its a, alpha, d and theta parameters. The list is rebuilt by broadcasting
 * RegisterWithMechanism to children, which are expected to call RegisterLink back. Start does this
 * after a half-second delay. Peel start and end notifications toggle pauseMovement, which blocks
 * SetQ and MoveQ but not GetQ or GetDHParameters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class DHMechanism_v2 : MonoBehaviour {

	/// <summary>
	/// While true, SetQ and MoveQ return without touching any link. OnPeelStart sets it and
	/// OnPeelEnd clears it.
	/// </summary>
	public bool pauseMovement = false;
	public bool ignoreConstrains = false;

	public bool objectsAreOnLink {get; set;}

	public List<DHLink_v2> myLinks = new List<DHLink_v2>();
	
	/// <summary>
	/// Returns 0 when no link has the name, so a missing link reads the same as a joint at zero.
	/// </summary>
	public float GetQ (string linkName) {
		DHLink_v2 link;
		if(!GetLinkByName(linkName, out link)) {
			Debug.Log("Could not find link by name: " + linkName);
			return 0.0f;
		}
		return link.movement;
	}

	public void SetQ (string linkName, float qVal) {
		if(pauseMovement) return;

		DHLink_v2 link;
		if(!GetLinkByName(linkName, out link)) {
			Debug.Log("Could not find link by name: " + linkName);
			return;
		}
		if(qVal != link.movement) {
			link.movement = qVal;
		}
	}

	public void MoveQ (string linkName, float val) {
		if(pauseMovement) return;

		DHLink_v2 link;
		if(!GetLinkByName(linkName, out link)) {
			Debug.Log("Could not find link by name: " + linkName);
			return;
		}
		float newVal = link.movement + val;
		if( newVal != link.movement) {
			link.movement = newVal;
		}
	}

	/// <summary>
	/// Packs the parameters as x=a, y=alpha, z=d, w=theta, and returns Vector4.zero when the name
	/// is not found.
	/// </summary>
	public Vector4 GetDHParameters(string linkName) {
		Vector4 val = Vector4.zero;

		DHLink_v2 link;
		if(!GetLinkByName(linkName, out link)) {
			Debug.Log("Could not find link by name: " + linkName);
			return val;
		}
		
		val.x = link.a;
		val.y = link.alpha;
		val.z = link.d;
		val.w = link.theta;

		return val;
	}

	/// <summary>
	/// Appends without checking for duplicates. RefreshList clears the list first so that a
	/// rebroadcast does not double the entries.
	/// </summary>
	public void RegisterLink (DHLink_v2 link) {
		myLinks.Add(link);
	}

	void Awake () {
		objectsAreOnLink = false;
	}

	IEnumerator Start () {
		NotificationCenter.DefaultCenter().AddObserver(this,"OnPeelEnd");
		NotificationCenter.DefaultCenter().AddObserver(this,"OnPeelStart");

		// wait to make sure all the internal links are set up
		yield return new WaitForSeconds(0.5f);

		RefreshList();
	}

	void OnPeelEnd () {
		pauseMovement = false;
	}

	void OnPeelStart () {
		pauseMovement = true;
	}

	public void RefreshList () {
		myLinks.Clear();
		
		// Children receive RegisterWithMechanism. DontRequireReceiver stops objects without that
		// method from raising an error.
		BroadcastMessage("RegisterWithMechanism", SendMessageOptions.DontRequireReceiver);
	}
	
	void ClearMechanism () {
		List<GameObject> toBeDestroyed = new List<GameObject>(); 
		foreach (Transform child in transform) 
			toBeDestroyed.Add(child.gameObject); 
	}

	public void MoveObjectsToLink () {
		BroadcastMessage("MoveLinkedObjectsToLink", SendMessageOptions.DontRequireReceiver);
		objectsAreOnLink = true;
	}
	public void FlattenLinkedObjects () {
		BroadcastMessage("RemoveLinkedObjects", SendMessageOptions.DontRequireReceiver);
		objectsAreOnLink = false;
	}

	/// <summary>
	/// Linear search on the link's name. If two links share a name, the first one in the list wins.
	/// </summary>
	bool GetLinkByName(string name, out DHLink_v2 link) {
		foreach (DHLink_v2 l in myLinks) {
			if(l.name == name) {
				link = l;
				return true;
			}
		}
		
		link = null;
		return false;
	}
}
