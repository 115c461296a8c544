/*
 * Colors a pin's head and shaft from its base color, its hover and selection state and the opacity
 * of the parent object's Appearance. Start sets up specular materials and subscribes to the
 * parent's OnAppearanceUpdate and to SelectionHasChanged. After that, hover, selection, base color
 * and parent changes all recompute through UpdateColor, which tweens both parts over 0.1 seconds.
 */
using UnityEngine;
using ObvoRa;
using System;

namespace PelteTo {
public class LandmarkAppearance : MonoBehaviour {

	public GameObject pinHead;
	public GameObject shaft;
	private Appearance parentAppearance;
	
	private Color _shaftColor = Color.gray;
	private Color _baseColor = Color.blue;

	private State _state;
	private bool _isTrans;

    public Shader transShader;
    public Shader opaqueShader;
	
	private CapsuleCollider myCollider;
	
	public State state {
		get { return _state; }
		set {
			if (value == _state) return;
			_state = value;
			UpdateColor();
		}
	}
	
	public Color color {
		get { return _baseColor; }
		set {
			if (_baseColor == value) return;
			_baseColor = value;
			UpdateColor();
		}
	}
	
	// Use this for initialization
	void Start () {
		
		transShader = Shader.Find("Transparent/Specular");
        opaqueShader = Shader.Find("Specular");

		pinHead.GetComponent<Renderer>().material.shader = opaqueShader;
		shaft.GetComponent<Renderer>().material.shader = opaqueShader;

        pinHead.GetComponent<Renderer>().material.SetColor("_SpecColor", Color.white);
        pinHead.GetComponent<Renderer>().material.SetFloat("_Shininess", 0.9f);

        shaft.GetComponent<Renderer>().material.SetColor("_SpecColor", Color.white);
        shaft.GetComponent<Renderer>().material.SetFloat("_Shininess", 0.9f);

		_shaftColor = shaft.GetComponent<Renderer>().material.color;
		
		myCollider = GetComponent<CapsuleCollider>();
		
		parentAppearance = transform.parent.GetComponent<Appearance>();
		parentAppearance.OnAppearanceUpdate += UpdateColor;
		
		NotificationCenter.DefaultCenter().AddObserver( this, "SelectionHasChanged" );
		
		UpdateColor();
	}

	void OnDisable()
	{
		if ( parentAppearance != null) 
			parentAppearance.OnAppearanceUpdate -= UpdateColor;
	}

	void UpdateColor() {
		// Nothing happens until Start has found the parent Appearance.
		if (parentAppearance == null) return;
		// If the state changes, the state setter re-enters UpdateColor once; the inner call sees
		// no further change, so recursion stops there.
		UpdateState();
		Color newColor = _baseColor;
		
		if (_state == State.deselected) {
			// Deselected sets the HSBColor's b to 0.15 and highlighted sets its s to 0.5, leaving
			// the other components as taken from the base color.
			HSBColor c = new HSBColor(_baseColor);
			c.b = 0.15f;
			newColor = c.ToColor();
		} else if (_state == State.highlighted) {
			HSBColor c = new HSBColor(_baseColor);
			c.s = 0.5f;
			newColor = c.ToColor();
		} 
		
		float newOpacity = parentAppearance.myData.color.a;
		if (newOpacity < 1.0f) {
			// Shaders are swapped only when opacity crosses 1.0, tracked by _isTrans, so repeated
			// updates at the same opacity don't reassign them.
			if (!_isTrans) {
				pinHead.GetComponent<Renderer>().material.shader = transShader;
				shaft.GetComponent<Renderer>().material.shader = transShader;
                _isTrans = true;
			}
		} else if (_isTrans) {
			pinHead.GetComponent<Renderer>().material.shader = opaqueShader;
			shaft.GetComponent<Renderer>().material.shader = opaqueShader;
			_isTrans = false;
		}
		newColor.a = newOpacity;
		
		// The shaft keeps the color read in Start and takes only the parent's alpha.
		_shaftColor.a = newOpacity;
		
		TweenColor.Begin(pinHead, 0.1f, newColor);
		TweenColor.Begin(shaft, 0.1f, _shaftColor);
		
		// Below 0.01 opacity the collider is disabled, so a practically invisible pin no longer
		// gets hits.
		myCollider.enabled = (newOpacity < 0.01f) ? false : true;
	}
	
	private void UpdateState() {
		// Hover highlight overrides selection; when the selection holds landmarks, pins outside it
		// show as deselected, and any other selection type leaves all pins normal.
		if (_isHighlighted) {
			state = State.highlighted;
		} else if (CASelection.use.selectionType == CASelection.SelectionType.landmark) {
            if ( CASelection.use.selection.Contains( gameObject ) ) {
				state = State.normal;
			} else {
				state = State.deselected;
			}
		} else {
			state = State.normal;
		}
	}
	
	#region Msg
	
	private bool _isHighlighted;
	
	private void OnHover(bool isHover) {
		_isHighlighted = isHover;
		UpdateColor();
	}
	
	private void SelectionHasChanged() {
		UpdateColor();
	}
	
	#endregion
	
	public enum State {
		normal,
		highlighted,
		deselected
	}
}

}
