/*
 * Swaps the materials on a GameObject's MeshRenderer and optional SkinnedMeshRenderer to show it
 * opaque, semi-transparent or highlighted, and fades it into and out of view. Start copies each
 * renderer material into a StandardMaterials entry that holds the original plus a generated
 * highlight variant and a transparent variant. The opacity property and the hide and restore
 * coroutines drive ApplyAppearance_Smooth, which steps _opacity over a quarter second and calls
 * ApplyAppearance on each frame. An opacity of exactly 1 selects the original materials, and any
 * lower value selects the transparent ones with that alpha.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace TaltaLor{

public class Appearance : MonoBehaviour {

	private MeshRenderer meshRenderer;
	private SkinnedMeshRenderer skinnedMeshRenderer;
	
	/// <summary>
	/// Set true only at the end of Start, and ApplyAppearance returns early while it is false, so
	/// opacity changes made before Start leave the renderer untouched.
	/// </summary>
	private bool materialsAreReady = false;
	
	private float _opacity = 1.0f;
	public float opacity {
		get {
			return _opacity;
		}
		set {
			// A coroutine cannot start on an inactive object, so the value is only stored here and
			// shows up the next time ApplyAppearance runs.
			if(this.gameObject.active) {
				StartCoroutine(ApplyAppearance_Smooth(value));
			}
			else {
				_opacity = value;
			}
		}
	}
	
	private List<StandardMaterials> standardMeshMaterials = new List<StandardMaterials>();
	private List<StandardMaterials> skinnedMeshMaterials = new List<StandardMaterials>();
	
	//opacity trumps materialState.  If opacity is 1, this is irrelevant
	//otherwise the object is semi-transparent and there are two options
	private enum MaterialState{selected, transparent, opaque, hidden};
	/// <summary>
	/// Only HighlightForSelection reads this, to skip rebuilding when the object is already
	/// highlighted; ApplyAppearance resets it to opaque or transparent, so RestoreApperance ends
	/// the highlight.
	/// </summary>
	MaterialState materialState = MaterialState.opaque;
	
	//used to show hidden objects again
	float _previousOpacity = 1.0f;
	
	/// <summary>
	/// Recolors all three variants of each mesh material and then reapplies them; the skinned mesh
	/// materials keep their colors.
	/// </summary>
	public void UpdateDiffuseColor(Color diffuseColor) {
		
		 foreach(StandardMaterials sm in standardMeshMaterials) {
			sm.standardMaterial.color = diffuseColor;
			sm.selectedMaterial.color = diffuseColor;
			sm.transparentMaterial.color = diffuseColor;
			
			ApplyAppearance();
		}
		
	}
	
	/*██████████████████
	 * Public Functions
	 ██████████████████*/
	 
	public void HighlightForSelection() {
		
		if(materialState == MaterialState.selected) {
			return;
		}
			
		// Only the MeshRenderer gets the highlight materials, one per original slot and in the
		// same order.
		Material[] newMaterials = new Material[standardMeshMaterials.Count];
		
		for(int i = 0; i < newMaterials.Length; i++) {
			newMaterials[i] = standardMeshMaterials[i].selectedMaterial;
		}
		
		meshRenderer.materials = newMaterials;
		materialState = MaterialState.selected;
	}
	 
	public void RestoreApperance() {
		ApplyAppearance();
	}
	
	//NOT FOR Dealing with visible/hidden
	//Just for recording Object State
	public void SetOpacityDirect(float setOpacity) {
		_opacity = setOpacity;
		// Applies at once with no fade, even while the object is inactive.
		ApplyAppearance();
	}
	
	public void SetPreviousOpacity(float prevOpacity) {
		_previousOpacity = prevOpacity;
	}
	
	/// <summary>
	/// Callers must run this as a coroutine. The object is deactivated only after the fade to 0
	/// ends, and _previousOpacity keeps the level that RestoreFromHidden returns to.
	/// </summary>
	public IEnumerator FadeToHidden() {
		
		//record opacity so we can restore it
		_previousOpacity = _opacity;
		
		//Animate the disappearance
		yield return StartCoroutine(ApplyAppearance_Smooth(0.0f));
		
		//disable the object
		this.gameObject.active = false;
	}
	
	public IEnumerator RestoreFromHidden() {
	
		// Opacity 0 is applied while the object is still inactive, so its first visible frame is
		// fully transparent before the fade rises to _previousOpacity.
		SetOpacityDirect(0.0f);
		this.gameObject.active = true;
		
		//Animate the appearance
		yield return StartCoroutine(ApplyAppearance_Smooth(_previousOpacity));
	}
	
	/*████████████████████
	 * Private Functions
	 ████████████████████*/
	 
	private void ApplyAppearance() {
		
		if(!materialsAreReady) {
			return;
		}
		
		// The test is exact equality, so 0.999 still uses the transparent materials; during a
		// fade, ApplyAppearance_Smooth rounds values of 0.5 and above up to 1.
		if(_opacity == 1.0f) {
			
			Material[] newMaterials = new Material[standardMeshMaterials.Count];
			
			for(int i = 0; i < newMaterials.Length; i++) {
				newMaterials[i] = standardMeshMaterials[i].standardMaterial;
			}
			
			meshRenderer.materials = newMaterials;
			
			if(skinnedMeshMaterials.Count > 0) {
				newMaterials = new Material[skinnedMeshMaterials.Count];
				
				for(int i = 0; i < newMaterials.Length; i++) {
					newMaterials[i] = skinnedMeshMaterials[i].standardMaterial;
				}
				
				skinnedMeshRenderer.materials = newMaterials;
			}
			
			materialState = MaterialState.opaque;
		}
		else {
					
			Material[] newMaterials = new Material[standardMeshMaterials.Count];
			
			for(int i = 0; i < newMaterials.Length; i++) {
				// The alpha is written into each transparent material before the array is
				// assigned, so every slot shows the same opacity.
				standardMeshMaterials[i].SetOpacityOnTransMaterial(_opacity);
				newMaterials[i] = standardMeshMaterials[i].transparentMaterial;
			}
			
			meshRenderer.materials = newMaterials;
			
			if(skinnedMeshMaterials.Count > 0) {
				newMaterials = new Material[skinnedMeshMaterials.Count];
				
				for(int i = 0; i < newMaterials.Length; i++) {
					skinnedMeshMaterials[i].SetOpacityOnTransMaterial(_opacity);
					newMaterials[i] = skinnedMeshMaterials[i].transparentMaterial;
				}
				
				skinnedMeshRenderer.materials = newMaterials;
			}
			
			materialState = MaterialState.transparent;
		}
		
		// With no skinned materials, or with the skinned renderer disabled, the MeshRenderer and
		// the Collider are switched back on; otherwise their enabled state is left as it is.
		bool moveToOtherRenderer = false;
		if(skinnedMeshMaterials.Count <= 0) {
			//nothing to move anyways
			moveToOtherRenderer = true;
		} else if(skinnedMeshRenderer != null && skinnedMeshRenderer.enabled == false) {
			//nothing to move
			moveToOtherRenderer = true;
		}
		
		if(moveToOtherRenderer) {
			meshRenderer.enabled = true;
			GetComponent<Collider>().enabled = true;
		}
	}
	
	// Use this for initialization
	void Start () {
		meshRenderer = GetComponent<MeshRenderer>();
		
		//if this object becomes a part (or child of any other object) that lacks a renderer or
		//if it becomes part of an object with a compound colider (torso....)
		//then this component doens't work and needs to be destroyed.
		if(!meshRenderer || !GetComponent<Collider>()) {
			// Removes only this component and leaves the GameObject and its other components in
			// place; ApplyAppearance needs both a MeshRenderer and a Collider.
			Appearance thisAppearance = GetComponent<Appearance>();
			Destroy(thisAppearance);
			return;
		}
		
		// Each MeshRenderer slot yields one entry, so the indexes in standardMeshMaterials line up
		// with the renderer's material slots.
		for(int i = 0; i < meshRenderer.materials.Length; i++) {
			standardMeshMaterials.Add(new StandardMaterials(meshRenderer.materials[i]));
		}
		
		skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
		if(skinnedMeshRenderer != null) {
			for(int i = 0; i < skinnedMeshRenderer.materials.Length; i++) {
				skinnedMeshMaterials.Add(new StandardMaterials(skinnedMeshRenderer.materials[i]));
			}
		}
		
		materialsAreReady = true;
	}
	
	IEnumerator ApplyAppearance_Smooth(float desiredOpacity) {
		
		//the transparent shader is sometimes too slow
		//keeing the opacity on the opaque shader means it is in fact more opaque
		//and therefore harder to perceive
		const float opaqueFlip = 0.5f;
		
		// Small changes skip the animation. For example, going from 0.95 to 1.0 differs by 0.05,
		// which is under 0.1, so the value is set and applied at once, rounded up to 1 if it is at
		// least 0.5.
		if(Mathf.Abs(desiredOpacity - _opacity) < 0.1) {
			_opacity = desiredOpacity;
			if(_opacity >= opaqueFlip) {
				_opacity = 1.0f;
			}
			ApplyAppearance();
			yield break;
		}
		
		float startingOpacity = _opacity;
	
		float passedTime = 0.0f;
		float fadeDuration = 0.25f;	
		
		// Trace of a fade from 1 to 0: after 0.1 s percent is 0.4 and the lerp gives 0.6, which is
		// rounded up to 1 and stays opaque; after 0.15 s the lerp gives 0.4 and the object
		// switches to transparent. Lerp clamps percent values above 1.
		while(passedTime < fadeDuration) {
			passedTime += Time.deltaTime;
			float percent = passedTime / fadeDuration;
			_opacity = Mathf.Lerp(startingOpacity, desiredOpacity, percent);
			
			if(_opacity >= opaqueFlip) {
				_opacity = 1.0f;
			}
			
			ApplyAppearance();
			
			yield return null;
		}
		
		yield return null;
		
		// The final value is the exact target with no rounding, so a fade to 0.7 ends on the
		// transparent materials at alpha 0.7.
		_opacity = desiredOpacity;
		
		ApplyAppearance();
		
		yield break;
	}
	
	/// <summary>
	/// Holds one renderer slot's original material together with the two generated variants that
	/// Appearance swaps in.
	/// </summary>
	private class StandardMaterials {
		#region constructor
		public StandardMaterials(Material material) {	
	
			standardMaterial = material;
			
			Color colorToUse = Color.white;
			Texture textureToUse = null;
			
			// The shader name decides where the base color and texture are read from. Some
			// branches take only the texture and keep white, and shaders that match no branch are
			// logged and fall back to white with no texture.
			if(material.shader.name == "CS_DS_Shader") {
				textureToUse = material.GetTexture("_Texture");
			}
			else if(material.shader.name == "Diffuse") {
				colorToUse = material.color;
				textureToUse = material.GetTexture("_MainTex");
			}
			else if(material.shader.name == "Micro_Cell_Shader") {
				colorToUse = material.GetColor("_DiffuseColor");
				textureToUse = material.GetTexture ("_Plasma_Membrane_plant");
			}
			else if(material.shader.name == "Rhino_Beetle") {
				textureToUse = material.GetTexture ("_Texture");
			}
			else if(material.shader.name == "Transparent/Cutout/Diffuse") {
				colorToUse = material.color;
				textureToUse = material.mainTexture;
			}
			else if(material.shader.name == "Transparent/Diffuse") {
				colorToUse = material.color;
				textureToUse = material.mainTexture;
			}
			else if(material.shader.name == "Bumped Diffuse") {
				colorToUse = material.color;
				textureToUse = material.mainTexture;
			}		
			else if(material.shader.name == "Transparent/Bumped Diffuse") {
				colorToUse = material.color;
				textureToUse = material.mainTexture;
			}
			else if(material.shader.name == "Specular") {
				colorToUse = material.color;
				textureToUse = material.mainTexture;
			}	
			else if(material.shader.name == "Bumped Specular") {
				colorToUse = material.color;
				textureToUse = material.mainTexture;
			}	
			else if(material.shader.name == "Transparent/Cutout/Bumped Specular") {
				colorToUse = material.color;
				textureToUse = material.mainTexture;
			}		
			else {
					Debug.Log("Unregistered shader " + material.shader.name);
			} 
			
			//make the materialSelected for the object
			selectedMaterial = new Material(material);
			// The highlight variant is VertexLit with no specular. Textured materials keep their
			// texture and get gray emission, while untextured ones are forced green with faint
			// emission.
			selectedMaterial.shader = Shader.Find("VertexLit");
			selectedMaterial.SetColor("_Color", colorToUse);
			selectedMaterial.SetColor("_SpecColor", Color.black);
			if(textureToUse) {
				selectedMaterial.mainTexture = textureToUse;
				selectedMaterial.SetColor("_Emission", Color.gray);
			}
			else { //when things don't have textures (cubes) the lighting doesn't work well
				selectedMaterial.SetColor("_Color", Color.green);
				selectedMaterial.SetColor("_Emission", new Color(0.1f,0.1f,0.1f,1.0f));
			}
			
			//create the transparent versions
			transparentMaterial = new Material(material);	
			// Starts at alpha 0.5; SetOpacityOnTransMaterial replaces that alpha whenever
			// ApplyAppearance runs below opacity 1.
			transparentMaterial.shader = Shader.Find("Transparent/Diffuse");
			colorToUse.a = 0.5f;
			transparentMaterial.SetColor("_Color", colorToUse);
			if(textureToUse) {
				transparentMaterial.mainTexture = textureToUse;
			}
		}
		#endregion
		
		public void SetOpacityOnTransMaterial(float opactiy) {
			Color c = transparentMaterial.color;
			c.a = opactiy;
			transparentMaterial.color = c;
		}
		
		public Material standardMaterial;
		public Material transparentMaterial;
		public Material selectedMaterial;
	}
}
}
