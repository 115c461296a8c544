/*
 * Keeps a scene object's rendered color in step with color data, hover, selection dimming and
 * timed state transitions. One ShaderDetails record per renderer material remembers an opaque
 * shader, a transparent fallback, the starting color and the texture. ApplyColor merges the base
 * color with any hover or deselected tint, then hides the object when alpha is near zero, or
 * restores it and recolors every material. Color changes pass through the myData setter, which is
 * fed by notification handlers, the iTween callbacks and OnEnable. Awake reads the ID, builds the
 * material records and subscribes; OnEnable resets to white and registers with
 * AppearanceController.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PelteTo
{
	public class Appearance : MonoBehaviour
	{
	    #region vars
		/// <summary>
		/// Maps a material's shader name to an opaque and transparent shader pair and records the
		/// color, alpha, texture and color property that ApplyColor later restores; the constructor
		/// may replace the material's shader and sets isSetup once it finishes.
		/// </summary>
		public class ShaderDetails
		{
			public Material material;
			public Shader opaqueShader;
			public Shader transparentShader;
			public Texture baseTexture;
			public Color startingColor;
			/// <summary>
			/// The material's own alpha under a transparent shader; ApplyColor multiplies requested
			/// alpha by it, so partial transparency authored on the material is kept.
			/// </summary>
			public float baseTransparentColor = 1f;
			public bool isSetup;
			/// <summary>
			/// When true, ApplyColor puts baseTexture back whenever the material has no main
			/// texture.
			/// </summary>
			public bool hasMainTexture = true;
			/// <summary>
			/// When not empty, ApplyColor writes the tint to this shader property instead of
			/// material.color.
			/// </summary>
			public string alternateColorName = string.Empty;
			
			public ShaderDetails(Material m)
			{
				opaqueShader = m.shader;
				
				// Both the short and the "Legacy Shaders/" names are accepted, and the material is
				// re-pointed to the prefixed shader returned by Shader.Find.
				if(m.shader.name == "Diffuse"|| m.shader.name == "Legacy Shaders/Diffuse")
				{
					m.shader = Shader.Find("Legacy Shaders/Diffuse");
					transparentShader = Shader.Find("Legacy Shaders/Transparent/Diffuse");
					startingColor = m.color;
					opaqueShader = m.shader;
				}
				else if(m.shader.name == "Transparent/Diffuse" || m.shader.name == "Legacy Shaders/Transparent/Diffuse")
				{
					m.shader = Shader.Find("Legacy Shaders/Transparent/Diffuse");
					transparentShader = Shader.Find("Legacy Shaders/Transparent/Diffuse");
					baseTransparentColor = m.color.a;
					startingColor = m.color;
					opaqueShader = m.shader;
				}
				else if(m.shader.name == "Specular" || m.shader.name == "Legacy Shaders/Specular")
				{
					m.shader = Shader.Find("Legacy Shaders/Specular");
					transparentShader = Shader.Find("Legacy Shaders/Transparent/Specular");
					startingColor = m.color;
					opaqueShader = m.shader;
				}
				else if(m.shader.name == "Bumped Diffuse"|| m.shader.name == "Legacy Shaders/Bumped Diffuse")
				{
					m.shader = Shader.Find("Legacy Shaders/Bumped Diffuse");
					transparentShader = Shader.Find("Legacy Shaders/Transparent/Bumped Diffuse");
					startingColor = m.color;
					opaqueShader = m.shader;
				}
				else if(m.shader.name == "Bumped Specular" || m.shader.name == "Legacy Shaders/Bumped Specular")
				{
					m.shader = Shader.Find("Legacy Shaders/Bumped Specular");
					transparentShader = Shader.Find("Legacy Shaders/Transparent/Bumped Specular");
					startingColor = m.color;
					baseTexture = m.mainTexture;
					opaqueShader = m.shader;
				}
				else if(m.shader.name == "HardSurface/Hardsurface Free/Opaque Specular")
				{
					// The material keeps its current shader here; the legacy replacements only
					// take effect when ApplyColor assigns opaqueShader or transparentShader.
					opaqueShader = Shader.Find("Legacy Shaders/Specular");
					transparentShader = Shader.Find("Legacy Shaders/Transparent/Specular");
					startingColor = m.color;
				}
				else if(m.shader.name == "HardSurface/Hardsurface Free/Opaque Diffuse")
				{
					opaqueShader = Shader.Find("Legacy Shaders/Diffuse");
					transparentShader = Shader.Find("Legacy Shaders/Transparent/Diffuse");
					startingColor = m.color;
					baseTexture = m.GetTexture("_MainTex");
					m.mainTexture = baseTexture;
				}
				else if(m.shader.name == "HardSurface/Hardsurface Free/Opaque Bump")
				{
					opaqueShader = Shader.Find("Legacy Shaders/Bumped Diffuse");
					transparentShader = Shader.Find("Legacy Shaders/Transparent/Bumped Diffuse");
					startingColor = m.color;
				}
				else if(m.shader.name == "CS_DS_Shader")
				{
					opaqueShader = Shader.Find("Legacy Shaders/Diffuse");
					transparentShader = Shader.Find("Legacy Shaders/Transparent/Diffuse");
					// The texture lives under "_Texture", so it is copied to mainTexture for the
					// legacy shaders; no color is read, hence the white starting color.
					baseTexture = m.GetTexture("_Texture");
					m.mainTexture = baseTexture;
					startingColor = Color.white;
				}
				else if (m.shader.name == "Micro_Cell_Shader") {
					// Opaque falls back to Standard; hasMainTexture follows whether the named
					// texture exists, and the material is switched only after the texture and
					// color have been read.
					opaqueShader = Shader.Find("Standard");
					transparentShader = Shader.Find("Legacy Shaders/Transparent/Diffuse");
					baseTexture = m.GetTexture("_Plasma_Membrane_plant");
					m.mainTexture = baseTexture;
					startingColor = m.GetColor("_DiffuseColor");
					if (baseTexture != null) {
						hasMainTexture = true;
					}
					else {
						hasMainTexture = false;
					}
					m.shader = opaqueShader;
				}
				else if(m.shader.name == "PlanetShader")
				{
					m.shader = Shader.Find("PlanetShader");
					opaqueShader = m.shader;					
					transparentShader = Shader.Find("Legacy Shaders/Transparent/Diffuse");
					baseTexture = m.GetTexture("_Surface");
					// The tint goes into "_DiffuseColor", and hasMainTexture is false so
					// ApplyColor never reassigns mainTexture for this material.
					alternateColorName = "_DiffuseColor";
					startingColor = m.GetColor(alternateColorName);
					hasMainTexture = false;
				}
				else if(m.shader.name == "Reflective/Specular" || m.shader.name == "Legacy Shaders/Reflective/Specular")
				{
					m.shader = Shader.Find("Legacy Shaders/Reflective/Specular");
					opaqueShader = m.shader;
					transparentShader = Shader.Find("Legacy Shaders/Transparent/Diffuse");
					startingColor = m.color;
				}
				else if(m.shader.name == "Reflective/Diffuse" || m.shader.name == "Legacy Shaders/Reflective/Diffuse")
				{
					m.shader = Shader.Find("Legacy Shaders/Reflective/Diffuse");
					opaqueShader = m.shader;
					transparentShader = Shader.Find("Legacy Shaders/Transparent/Diffuse");
					startingColor = m.color;
				}
				else if(m.shader.name == "ArtistCSshaders/RimLightingSimpleSpecGlossNormCube")
				{
					m.shader = Shader.Find("Legacy Shaders/Diffuse");
					transparentShader = Shader.Find("Legacy Shaders/Transparent/Diffuse");
					startingColor = m.color;
					opaqueShader = m.shader;	
					hasMainTexture = false;
				}
				else if(m.shader.name == "ArtistCSshaders/RimLightingSpecGloss")
				{
					m.shader = Shader.Find("Legacy Shaders/Diffuse");
					transparentShader = Shader.Find("Legacy Shaders/Transparent/Diffuse");
					startingColor = m.color;
					opaqueShader = m.shader;	
					hasMainTexture = false;
				}
				else if(m.shader.name == "Reflective/Bumped Specular" || m.shader.name == "Legacy Shaders/Reflective/Bumped Specular")
				{
					m.shader = Shader.Find("Legacy Shaders/Reflective/Bumped Specular");
					opaqueShader = m.shader;
					transparentShader = Shader.Find("Legacy Shaders/Transparent/Diffuse");
					startingColor = m.color;
				}
				else if(m.shader.name == "Reflective/Bumped VertexLit" || m.shader.name == "Legacy Shaders/Reflective/Bumped VertexLit")
				{
					m.shader = Shader.Find("Legacy Shaders/Reflective/Bumped VertexLit");
					opaqueShader = m.shader;
					transparentShader = Shader.Find("Legacy Shaders/Transparent/Diffuse");
					startingColor = m.color;
				}
				else if(m.shader.name == "Self-Illumin/Diffuse" || m.shader.name == "Legacy Shaders/Self-Illumin/Diffuse")
				{
					m.shader = Shader.Find("Legacy Shaders/Self-Illumin/Diffuse");
					opaqueShader = m.shader;
					transparentShader = Shader.Find("Legacy Shaders/Transparent/Diffuse");
					baseTexture = m.mainTexture;
					startingColor = m.color;
				}
				else if(m.shader.name == "Self-Illumin/Bumped Specular" || m.shader.name == "Legacy Shaders/Self-Illumin/Bumped Specular")
				{
					m.shader = Shader.Find("Legacy Shaders/Self-Illumin/Bumped Specular");
					opaqueShader = m.shader;
					transparentShader = Shader.Find("Legacy Shaders/Transparent/Diffuse");
					baseTexture = m.mainTexture;
					startingColor = m.color;
				}
				else if(m.shader.name == "Self-Illumin/Bumped Diffuse" || m.shader.name == "Legacy Shaders/Self-Illumin/Bumped Diffuse")
				{
					m.shader = Shader.Find("Legacy Shaders/Self-Illumin/Bumped Diffuse");
					opaqueShader = m.shader;
					transparentShader = Shader.Find("Legacy Shaders/Transparent/Diffuse");
					baseTexture = m.mainTexture;
					startingColor = m.color;
				}
				else if(m.shader.name == "PlanteSHader2Sided")
				{
					m.shader = Shader.Find("PlanteSHader2Sided");
					opaqueShader = m.shader;					
					transparentShader = Shader.Find("Legacy Shaders/Transparent/Diffuse");
					baseTexture = m.GetTexture("_Surface");
					alternateColorName = "_AtmoNear";
					startingColor = m.GetColor(alternateColorName);
					hasMainTexture = false;
				}
				else if(m.shader.name.StartsWith("Transparent/"))
				{
					m.shader = Shader.Find("Legacy Shaders/"+m.shader.name);
					transparentShader = m.shader;
					opaqueShader = m.shader;
					baseTransparentColor = m.color.a;
					startingColor = m.color;
				}
				else if(m.shader.name.StartsWith("Legacy Shaders/Transparent/"))
				{
					m.shader = Shader.Find(m.shader.name);
					transparentShader = m.shader;
					opaqueShader = m.shader;
					baseTransparentColor = m.color.a;
					startingColor = m.color;
				}
				else if(m.shader.name == "Standard")
				{
					Texture mainText = m.GetTexture("_MainTex");
					if(mainText != null)
					{
						baseTexture = mainText;
					}

					startingColor = m.color;				
					transparentShader = Shader.Find("Legacy Shaders/Transparent/Bumped Diffuse");
					opaqueShader = m.shader;
					material = m;
				}
				else
				{
					// Unknown shaders are logged and replaced by legacy Diffuse, keeping their
					// main texture and color.
					Debug.LogWarning("No Shader defined for: "+m.shader.name);
					Texture properTexture = null;
					properTexture = m.mainTexture;
					if(properTexture != null)
					{
						baseTexture = properTexture;
					}
					startingColor = m.color;				
					m.shader = Shader.Find("Legacy Shaders/Diffuse");
					opaqueShader = Shader.Find("Legacy Shaders/Diffuse");
					transparentShader = Shader.Find("Legacy Shaders/Transparent/Diffuse");
				}
				material = m;
				isSetup = true;
			}
		}
		
		/// <summary>
		/// Raised at the end of every ApplyColor call, whether the object ends hidden or visible.
		/// </summary>
		public event Action OnAppearanceUpdate;

		/// <summary>
		/// Stays false until LateUpdate finds every material record set up; until then the records
		/// are rebuilt each frame.
		/// </summary>
		[HideInInspector]public bool setupShaders;
		
		/// <summary>
		/// Single entry point for color changes: data for another ID or an unchanged color is
		/// ignored, so repeated notifications do not reapply; the getter builds a new
		/// AppearanceData from the ID and base color.
		/// </summary>
		public AppearanceData myData
		{
			set
			{
				if (value.objectID != _myID) {
					return;
				}
				Color tempColor = value.color;
				if (tempColor == _myBaseColor)
					return;
				_myBaseColor = tempColor;
				ApplyColor();
			}
			get
			{
				return new AppearanceData(_myID, _myBaseColor);
			}
		}
		
		/// <summary>
		/// Compares all four channels, so a white color with reduced alpha is not the default.
		/// </summary>
		public bool isDefaultColor{
			get{
				if (_myBaseColor == Color.white) {
					return true;
				}
				return false;
			}
		}
		
		public bool isTransparent{
			get{
				if (_myBaseColor.a < 1f) {
					return true;
				}
				return false;
			}
		}
		
		/// <summary>
		/// Alpha 0.5 makes the object transparent but not hidden; only alpha at or below zero
		/// counts as hidden.
		/// </summary>
		public bool isHidden{
			get{
				if (_myBaseColor.a > 0f) {
					return false;
				}
				return true;
			}
		}
		
		public bool isOpaque{
			get{
				if (_myBaseColor.a == 1f) {
					return true;
				}
				return false;
			}
		}
		
		/// <summary>
		/// Any channel under 0.99 counts as tinted; for example (1, 1, 0.5) is filled, while (1, 1,
		/// 0.995) is not.
		/// </summary>
		public bool isFilled{
			get{
				if(_myBaseColor.r < 0.99f || _myBaseColor.g < 0.99f || _myBaseColor.b < 0.99f){
					return true;
				}
				return false;
			}
		}
		
		#endregion
		
		#region methods
		#region helper
		//helpers
		private void SetObjectsColor(Notification n)
		{
			// The payload must be a list; only the first entry with this object's ID is applied
			// and later ones are ignored.
			List<AppearanceData> data = (List<AppearanceData>)n.data;
			foreach(AppearanceData thisData in data)
			{
				if(thisData.objectID == _myID)
				{
					myData = thisData;
					return;
				}
			}
		}
		
		private void SetObjectColor(Notification n)
		{
			// The payload must be a single AppearanceData.
			AppearanceData data = (AppearanceData)n.data;
			SetObjectColor(data);
		}
		
		private void SetObjectColor(AppearanceData data)
		{
			myData = data;
		}
		
		/// <summary>
		/// Hover color for objects whose base color is not filled.
		/// </summary>
		private Color defaultHoverColor = Utilities.ColorFromInts(253, 255, 167);
		
		/// <summary>
		/// Hover takes priority over the deselected state: filled colors hover at saturation 0.5,
		/// unfilled ones use defaultHoverColor, and deselected colors drop to brightness 0.65;
		/// alpha always comes from the base color.
		/// </summary>
		private Color GetCurrentColor(){
			Color retColor = _myBaseColor;
			if (_isHover) {
				if(isFilled){
					HSBColor newTemp = new HSBColor(_myBaseColor);
					newTemp.s = 0.5f;
					retColor = newTemp.ToColor();
				}else{
					retColor = defaultHoverColor;
				}
				retColor.a = _myBaseColor.a;
			} else if (_showAsDeselected) {
				HSBColor newTemp = new HSBColor(_myBaseColor);
				newTemp.b = 0.65f;
				retColor = newTemp.ToColor();
				retColor.a = _myBaseColor.a;
			}
			return retColor;
		}
		
		/// <summary>
		/// One record per renderer material, in the same order as Renderer.materials; rebuilt by
		/// SetMaterialProperties.
		/// </summary>
		List<ShaderDetails> myShaderDetails = new List<ShaderDetails>();
		
		private void ApplyColor()
		{
			Color colorToUse = GetCurrentColor();
			
			//if it is completely transparent, and it isn't hidden already
			if(colorToUse.a < 0.01f)
			{
				// Renderer, collider and layer change only on entering the hidden layer, and
				// materials are not recolored while hidden.
				if(gameObject.layer != AppearanceController.use.hiddenLayer)
				{
					colorToUse.a = 0f; //for good measure
					GetComponent<Renderer>().enabled = false;
					if(GetComponent<Collider>() != null)
					{
						GetComponent<Collider>().enabled = false;
					}
					
					gameObject.layer = AppearanceController.use.hiddenLayer;
				}
			}
			else
			{
				// Runs on any layer other than the visible one, including the hidden layer after a
				// fade back in.
				if(gameObject.layer != AppearanceController.use.visibleLayer)
				{
					MeshRenderer myMeshRenderer = GetComponent<MeshRenderer>();
					SkinnedMeshRenderer mySkinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
					
					bool isFirstMenu = false;
					// If any active AnimationGUI_Rigged under ContentInterfaceManager has
					// animations on, a skinned mesh renderer is enabled first; otherwise a
					// MeshRenderer is preferred, with the generic Renderer as the fallback.
					AnimationGUI_Rigged[] children = ContentInterfaceManager.use.gameObject.GetComponentsInChildren<AnimationGUI_Rigged>();
					foreach (AnimationGUI_Rigged child in children) {
						if (child.gameObject.activeSelf && child.enabled && child.animationsOn) {
							isFirstMenu = true;
						}
					}
					
					if (isFirstMenu) {
						if (mySkinnedMeshRenderer != null) {
							mySkinnedMeshRenderer.enabled = true;
						}else{
							GetComponent<Renderer>().enabled = true;
						}
					}else if (myMeshRenderer != null) {
						myMeshRenderer.enabled = true;
					}else{
						GetComponent<Renderer>().enabled = true;
					}
					if(GetComponent<Collider>() != null)
					{
						GetComponent<Collider>().enabled = true;
					}
					
					gameObject.layer = AppearanceController.use.visibleLayer;
				}
				
				Color currentColor = colorToUse;
				foreach(ShaderDetails myMaterial in myShaderDetails)
				{
					// Reset for each material so one material's tint or alpha scaling does not
					// carry into the next.
					colorToUse = currentColor;
					//needs to work with planet and stuctures
					
					if(colorToUse != Color.white && colorToUse.r == colorToUse.g && colorToUse.g == colorToUse.b)
					{
						// Greys multiply into the material's own color: base (0.5, 0.5, 0.5, 1) on
						// starting color (1, 0.8, 0.6) gives (0.5, 0.4, 0.3, 1).
						Color totalTint = new Color(colorToUse.r*myMaterial.startingColor.r,
						                            colorToUse.g*myMaterial.startingColor.g,
						                            colorToUse.b*myMaterial.startingColor.b,
						                            colorToUse.a);
						colorToUse = totalTint;
					}

					
					                            
					// For example, baseTransparentColor 0.5 with alpha 1 gives alpha 0.5, which
					// then selects the transparent shader below.
					if(myMaterial.baseTransparentColor < 1f)
					{
						colorToUse.a = myMaterial.baseTransparentColor * colorToUse.a;
					}
						
					if(myMaterial.alternateColorName != string.Empty)
					{
						myMaterial.material.SetColor(myMaterial.alternateColorName,colorToUse);
					}else{
						myMaterial.material.color = colorToUse;
					}
					
					// Alpha under 0.9 selects the transparent shader, so an alpha of 0.95 still
					// renders opaque.
					if(colorToUse.a < 0.9f)
					{
						myMaterial.material.shader = myMaterial.transparentShader;
					}
					else
					{
						myMaterial.material.shader = myMaterial.opaqueShader;
					}
					
					
					// The color is written again after the shader is chosen; the property color is
					// only used while the opaque shader is active, and pure white maps to
					// startingColor so the default state shows the material's own color.
					if(myMaterial.material.shader == myMaterial.opaqueShader && myMaterial.alternateColorName != string.Empty)
					{
						if(colorToUse == Color.white)
						{
							myMaterial.material.SetColor(myMaterial.alternateColorName,myMaterial.startingColor);
						}else{
							myMaterial.material.SetColor(myMaterial.alternateColorName,colorToUse);
							
						}
					}else{
						if(colorToUse == Color.white)
						{
							myMaterial.material.color = myMaterial.startingColor;
						}else{
							myMaterial.material.color = colorToUse;
						}
					}

					// Puts the recorded texture back if the material has no main texture, such as
					// after a shader swap.
					if (myMaterial.hasMainTexture) {
						if (myMaterial.baseTexture != null && myMaterial.material.mainTexture == null) {
							myMaterial.material.mainTexture = myMaterial.baseTexture;
						}
					}
				}
			}
			if(OnAppearanceUpdate!=null)
			{
				OnAppearanceUpdate();
			}
		}
		
		#endregion
		#region unity
		/// <summary>
		/// Hover and dimming are cleared so a re-enabled object does not start highlighted; the
		/// controller is checked for null before unregistering.
		/// </summary>
		private void OnDisable()
		{
			_isHover = false;
			_showAsDeselected = false;
			if(AppearanceController.use != null)
				AppearanceController.use.Unregister(this);
		}
		
		/// <summary>
		/// Any earlier color is dropped: the object returns to white and is recolored before
		/// registering with the controller.
		/// </summary>
		private void OnEnable()
		{
			_myBaseColor = Color.white;
			ApplyColor();
			AppearanceController.use.Register(this);	
		}
		
		/// <summary>
		/// Without a SceneObject the ID stays empty, so only data carrying an empty ID will match;
		/// the observed notification names match the private handlers below.
		/// </summary>
		private void Awake()
		{
			SceneObject sceneObject = GetComponent<SceneObject>();
			if(sceneObject != null)
			{
				_myID = sceneObject.myID;
			}
			
			SetMaterialProperties();
			
			NotificationCenter.DefaultCenter().AddObserver(this,"SetObjectColor");
			NotificationCenter.DefaultCenter().AddObserver(this,"SetObjectsColor");
			NotificationCenter.DefaultCenter().AddObserver(this,"DoStateTransition");
			NotificationCenter.DefaultCenter().AddObserver(this,"SelectionHasChanged");
			
			NotificationCenter.DefaultCenter().AddObserver(this,"UnhighlightAnatomy");
		}
		
		/// <summary>
		/// Hover ends as soon as UICamera reports a different hovered object, so a missed hover-off
		/// event still clears the highlight.
		/// </summary>
		private void Update()
		{
			if(!_isHover)
			{
				return;
			}
			
			if(UICamera.hoveredObject != gameObject)
			{
				_isHover = false;
				ApplyColor();
			}
			
		}
		
		/// <summary>
		/// Rebuilds the material records, which reapplies the color, and counts how many are set
		/// up; setupShaders is set only when all are, which stops the rebuilding.
		/// </summary>
		private void LateUpdate()
		{
			if(!setupShaders)
			{
				SetMaterialProperties();
				int foundCount = 0;
				foreach (ShaderDetails details in myShaderDetails) {
					if(details.isSetup){
						foundCount ++;
					}
				}
				if(foundCount == myShaderDetails.Count){
					setupShaders = true;
				}else{
					SetMaterialProperties();
				}
				
			}
		}
		
		/// <summary>
		/// Repeated hover events with the same state do nothing.
		/// </summary>
		private void OnHover(bool onHover)
		{
			if (onHover == _isHover) {
				return;
			}
			_isHover = onHover;
			ApplyColor();
		}
		
		/// <summary>
		/// Rebuilds the records and recolors, for use after the renderer's materials are replaced.
		/// </summary>
		public void SetToHighRes()
		{
			SetMaterialProperties();
		}
		
		private void SetMaterialProperties()
		{
			//to work with multiple materials, each object in prefab has to have multiple materials (not sub options, but multiple materials), and the shader on each material needs to be the same.
			myShaderDetails.Clear();
			// Records are cleared first so rebuilding does not duplicate them, and ApplyColor then
			// tints the new records at once.
			foreach(Material aMaterial in GetComponent<Renderer>().materials)
			{
				myShaderDetails.Add(new ShaderDetails(aMaterial));
			}
			
			
			ApplyColor();
		}
		
		#endregion
		
		#region callbacks
		private void UnhighlightAnatomy(Notification n)
		{
			if(_isHover)
			{
				OnHover (false);
			}
		}
		
		private void SelectionHasChanged(Notification n)
		{

			// Dims this object only while an anatomy selection exists that does not include it.
			if(ObvoRa.CASelection.use.selectionType == ObvoRa.CASelection.SelectionType.anatomy && !ObvoRa.CASelection.use.selection.Contains(gameObject))
			{
				_showAsDeselected = true;
			}else{
				_showAsDeselected = false;
			}
			ApplyColor();
		}
		
		/// <summary>
		/// Frame of the last handled transition; any further transitions in that same frame are
		/// ignored.
		/// </summary>
		private int _lastStateTransition = -1;
		private void DoStateTransition(Notification n)
		{
			if(Time.frameCount == _lastStateTransition)
			{
				return;
			}
			_lastStateTransition = Time.frameCount;
			TransitionAnatomyState trans = (TransitionAnatomyState)n.data;
			
			Color tempColor = Color.white;
			// The target stays white if the final state has no entry for this ID.
			foreach(AppearanceData data in trans.finalState.appearances)
			{
				if(data.objectID == _myID)
				{
					tempColor = data.color;
					break;
				}
			}
			
			if(myData.color == tempColor)
			{
				return; //no change
			}
			
			endColor = tempColor;
			
			// A fade to or from zero alpha skips the tween and jumps straight to the target.
			if(myData.color.a == 0 || tempColor.a == 0)
			{
				TweenDone_App();
				return; //transparent objects, not transitioning. transition the fade
			}
			
			if(trans.doImmediate)
			{
				TweenDone_App();
			}
			else
			{
				startColor = myData.color;
				
			    // Tweens a value from 0 to 1 over the transition duration; the callback names must
			    // match the method names exactly, spelling included.
			    iTween.ValueTo(gameObject,iTween.Hash("from",0,
				                                          "to",1,
				                                          "time",trans.transitionDuration,
				                                          "easetype",movementET,
				                                          "onupdate","TweeenUpdate_App",
				                                          "oncomplete","TweenDone_App"));
			}
		}
		
		iTween.EaseType movementET = iTween.EaseType.easeInOutQuad;
		
		private string _myID = string.Empty;
		private Color _myBaseColor = Color.white;
		private bool _isHover = false;
		private bool _showAsDeselected = false;
		
		
		
		private Color startColor;
		private Color endColor;
		
		/// <summary>
		/// Color.Lerp blends start and end: from (1, 0, 0) to (0, 0, 1) at 0.25 gives (0.75, 0,
		/// 0.25).
		/// </summary>
		private void TweeenUpdate_App(float percent)
		{
			Color newColor = Color.Lerp(startColor,endColor,percent);
			AppearanceData transData = new AppearanceData(_myID,newColor);
			SetObjectColor(transData);
		}
		
		/// <summary>
		/// Applies endColor exactly so every transition, tweened or immediate, ends on the target
		/// color.
		/// </summary>
		private void TweenDone_App()
		{
			AppearanceData transData = new AppearanceData(_myID,endColor);
			SetObjectColor(transData);
		}
		#endregion
		#endregion
	}
}
