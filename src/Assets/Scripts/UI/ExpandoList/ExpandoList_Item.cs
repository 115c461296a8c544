/*
 * List entry that finds the nearest ExpandoList_Container above it in Start and registers with it.
 * It reports height changes so the container lays the list out again, and the container sets its
 * position and active state through the write-only setters.
 */
using UnityEngine;
using System;

public class ExpandoList_Item:MonoBehaviour {
	
	private UIWidget myWidget;
	public event Action OnItemChange;
	
	public int height {
		get { return myWidget.height; }
		set {
			if(value != myWidget.height) {
				myWidget.height = value;
				if(OnItemChange != null) OnItemChange();
			}
		}
	}
	
	public int index = -1;
	
	public float listPosition {
		set {
			this.transform.localPosition = new Vector3(0,value,0);
		}
	}
	
	private ExpandoList_Container myContainer;
	public bool show {
		set { this.gameObject.SetActive(value); }
	}
	
	private void Awake() {
		myWidget = GetComponent<UIWidget>();
	}
	
	private void Start() {
		myContainer = NGUITools.FindInParents<ExpandoList_Container>(this.gameObject);
		myContainer.AddItem(this);
	}
	
	private void OnDestroy() {
		if(myContainer!=null) myContainer.RemoveItem(this);
	}
}
