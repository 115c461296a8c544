/*
 * Node whose click switches baseHeight between littleSize and bigSize and relays the change; any
 * other value goes to bigSize.
 */
using UnityEngine;

public class NestedExpando_ResizeItem:NestedExpando {

	public int bigSize = 40;
	public int littleSize = 20;
	
	public bool startLittle = true;

	private void Start() {
		if(startLittle) {
			baseHeight = littleSize;
		} else {
			baseHeight = bigSize;
		}
		TriggerUpdate();
	}
	
	private void OnClick() {
		if(baseHeight == littleSize) {
			baseHeight = bigSize;
		} else {
			baseHeight = littleSize;
		}
		TriggerUpdate();
	}
}
