/*
 * Keeps a shared table of display colors per GameObject and, for each of its materials, a record
 * of which opaque and transparent shaders to switch between. Objects enter through Register, wait
 * in a pending queue, and LateUpdate later builds their material records and, on a later
 * qualifying frame, their starting color entry. A "DoStateTransition" notification builds a
 * start/end color pair per object, Update blends these each frame and pushes the result through
 * ApplyColor, which hides or shows the object and writes color and shader into every recorded
 * material. Appearance_Undo snapshots appearance data and reposts it as a "SetObjectsColor"
 * notification when undone.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


namespace PelteTo
{
	public class AppearanceModel : MonoBehaviour
	{
		/// <summary>
		/// Set in Start; the tween and registration code assumes a single active instance.
		/// </summary>
		public static AppearanceModel use;
		
		/// <summary>
		/// Current display color per object, shared with ApplyColor; an object must have an entry
		/// here and in the shader table before ApplyColor can be called for it, or the dictionary
		/// indexer throws.
		/// </summary>
		public static Dictionary<GameObject, Color> gameObjectToColorLookup = new Dictionary<GameObject,Color>();
		/// <summary>
		/// One ShaderDetails per material of the object's Renderer, in the order the renderer
		/// returns them.
		/// </summary>
		public static Dictionary<GameObject, List<ShaderDetails>> gameObjectToShaderDetailsLookup = new Dictionary<GameObject, List<ShaderDetails>>();

        private float timeDiff;
        /// <summary>
        /// Objects waiting to be set up, keyed to the Time.time at which Register was called.
        /// </summary>
        private Dictionary<GameObject, float> toRegsiter = new Dictionary<GameObject, float>();

        /// <summary>
        /// Holds a Time.frameCount value so that a second transition in the same frame is ignored.
        /// </summary>
        private float _lastStateTransition;

		private float tweenDuration = 1f;
		private float tweenCurrentTime;
		private bool doTween = false;
		/// <summary>
		/// Start and end colors for the transition now running; rebuilt from scratch on every
		/// accepted transition.
		/// </summary>
		private Dictionary<GameObject, AppearanceTweenData> tweenColors = new Dictionary<GameObject, AppearanceTweenData>();

		private class AppearanceTweenData
		{
			public Color startColor;
			public Color endColor;
			
			public AppearanceTweenData(Color setupStartColor, Color setupEndColor)
			{
				startColor = setupStartColor;
				endColor = setupEndColor;
			}
		}

		/// <summary>
		/// Remembers how to render one material both opaque and transparent, plus the color,
		/// texture and alpha it had before any recoloring, so ApplyColor can restore them when an
		/// object returns to white.
		/// </summary>
		public class ShaderDetails
		{
			public Material material;
			public Shader opaqueShader;
			public Shader transparentShader;
			public Texture baseTexture;
			public Color startingColor;
			public float baseTransparentColor = 1f;
			public bool hasMainTexture=true;

			public bool isSetup;

			public string alternateColorName = string.Empty;

			/// <summary>
			/// Picks a shader pair from the material's current shader name; bare names and their
			/// "Legacy Shaders/" forms land in the same branch, and branches that assign m.shader
			/// switch the material now, while the others leave the swap to ApplyColor.
			/// </summary>
			public ShaderDetails(Material m)
			{
				opaqueShader = m.shader;

				if(m.shader.name == "Diffuse" || m.shader.name == "Legacy Shaders/Diffuse")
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
					// A material that was already transparent keeps its own alpha as a multiplier,
					// so later fades stay relative to it.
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
				else if(m.shader.name == "Bumped Diffuse" || m.shader.name == "Legacy Shaders/Bumped Diffuse")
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
					// The material keeps its current shader here; ApplyColor assigns opaqueShader
					// the first time it runs with alpha of 0.9 or more.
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
				else if (m.shader.name == "HardSurface/Hardsurface Free/Opaque Bump")
				{
					opaqueShader = Shader.Find("Legacy Shaders/Bumped Diffuse");
					transparentShader = Shader.Find("Legacy Shaders/Transparent/Bumped Diffuse");
					startingColor = m.color;
				}
				else if(m.shader.name == "CS_DS_Shader")
				{
					opaqueShader = Shader.Find("Legacy Shaders/Diffuse");
					transparentShader = Shader.Find("Legacy Shaders/Transparent/Diffuse");
					baseTexture = m.GetTexture("_Texture");
					m.mainTexture = baseTexture;
					startingColor = Color.white;					
				}
				else if(m.shader.name == "Micro_Cell_Shader")
				{
					opaqueShader = Shader.Find("Standard");
					transparentShader = Shader.Find("Legacy Shaders/Transparent/Diffuse");
					// Only this branch decides hasMainTexture by whether a texture was found;
					// later ApplyColor restores the texture only when the flag is set.
					baseTexture = m.GetTexture("_Plasma_Membrane_plant");
					m.mainTexture = baseTexture;
					startingColor = m.GetColor("_DiffuseColor");
					if(baseTexture != null)
					{
						hasMainTexture = true;
					}
					else
					{
						hasMainTexture = false;
					}
					m.shader = opaqueShader;
				}

				else if (m.shader.name == "PlanetShader")
				{
					m.shader = Shader.Find("PlanetShader");
					opaqueShader = m.shader;
					transparentShader = Shader.Find("Legacy Shaders/Transparent/Diffuse");
					baseTexture = m.GetTexture("_Surface");
					// Marks a shader whose tint lives in a named color property instead of the
					// main color; ApplyColor writes that property instead of material.color.
					alternateColorName = "_DiffuseColor";
					startingColor = m.GetColor(alternateColorName);
					hasMainTexture = false;
				}
				else if (m.shader.name == "HardSurface/Hardsurface Free/Opaque Specular")
				{
					opaqueShader = m.shader;
					transparentShader = Shader.Find("Legacy Shaders/Transparent/Diffuse");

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

                else if (m.shader.name == "CustomShaders/RimLightingSimpleSpecGlossNormCube")
                {
                    m.shader = Shader.Find("Legacy Shaders/Diffuse");
                    transparentShader = Shader.Find("Legacy Shaders/Transparent/Diffuse");
                    startingColor = m.color;
                    opaqueShader = m.shader;
					hasMainTexture = false;
                }
                else if (m.shader.name == "CustomShaders/RimLightingSpecGloss")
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
				else if(m.shader.name == "Reflective/Bumped VertexLit" || m.shader.name == "Legacy Shaders/Reflective/Bumped VertexLit" )
				{
					m.shader = Shader.Find("Legacy Shaders/Reflective/Bumped VertexLit");
					opaqueShader = m.shader;
					transparentShader = Shader.Find("Legacy Shaders/Transparent/Diffuse");
					startingColor = m.color;
				}
				else if(m.shader.name == "Self-Illumin/Diffuse" || m.shader.name == "Legacy Shaders/Self-Illumin/Diffuse" )
				{
					m.shader = Shader.Find("Legacy Shaders/Self-Illumin/Diffuse");
					opaqueShader = m.shader;
					transparentShader = Shader.Find("Legacy Shaders/Transparent/Diffuse");
					baseTexture = m.mainTexture;
					startingColor = m.color;
				}
				else if(m.shader.name == "Self-Illumin/Bumped Specular" || m.shader.name == "Legacy Shaders/Self-Illumin/Bumped Specular" )
				{
					m.shader = Shader.Find("Legacy Shaders/Self-Illumin/Bumped Specular");
					opaqueShader = m.shader;
					transparentShader = Shader.Find("Legacy Shaders/Transparent/Diffuse");
					baseTexture = m.mainTexture;
					startingColor = m.color;
				}
				else if(m.shader.name == "Self-Illumin/Bumped Diffuse" || m.shader.name == "Legacy Shaders/Self-Illumin/Bumped Diffuse" )
				{
					m.shader = Shader.Find("Legacy Shaders/Self-Illumin/Bumped Diffuse");
					opaqueShader = m.shader;
					transparentShader = Shader.Find("Legacy Shaders/Transparent/Diffuse");
					baseTexture = m.mainTexture;
					startingColor = m.color;
				}
				else if (m.shader.name == "PlanteSHader2Sided")
				{
					m.shader = Shader.Find("PlanteSHader2Sided");
					opaqueShader = m.shader;
					transparentShader = Shader.Find("Legacy Shaders/Transparent/Diffuse");
					baseTexture = m.GetTexture("_Surface");
					alternateColorName = "_AtmoNear";
					startingColor = m.GetColor(alternateColorName);
					hasMainTexture = false;
				}
				else if (m.shader.name.StartsWith("Transparent/"))
				{
					// Because transparentShader and opaqueShader end up identical, ApplyColor's
					// check of whether the opaque shader is active is true at any alpha for these
					// materials.
					m.shader = Shader.Find("Legacy Shaders/" + m.shader.name);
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

				else if (m.shader.name == "Standard")
				{
					bool hasDiffuse = false;
					bool hasNormal = false;
					Texture tex = m.GetTexture("_MainTex");
					if (tex != null)
					{
						hasDiffuse = true;
						baseTexture = tex;

					}
					Texture tex2 = m.GetTexture("_BumpMap");
					if (tex2 != null)
					{
						hasNormal = true;
					}

					startingColor = m.color;
					transparentShader = Shader.Find("Legacy Shaders/Transparent/Bumped Diffuse");
					opaqueShader = m.shader;
					material = m;
				}
				else
				{
					// Any unmatched shader is replaced by legacy diffuse, keeping its color and
					// main texture if present.
					Debug.LogWarning("No Shader defined for: " + m.shader.name);
					if (m.mainTexture != null)
					{
						baseTexture = m.mainTexture; 
					}
					startingColor = m.color;

					m.shader = Shader.Find("Legacy Shaders/Diffuse");
					opaqueShader = Shader.Find("Legacy Shaders/Diffuse");
					transparentShader = Shader.Find("Legacy Shaders/Transparent/Diffuse");
				}
				material = m;
				// Set at the end of every path, which LateUpdate relies on when it counts
				// completed records.
				isSetup = true;
			}
		}

		void Start()
		{
			use = this;
			// Subscribes DoStateTransition to the named notification; the notification's data must
			// be a TransitionAnatomyState.
			NotificationCenter.DefaultCenter().AddObserver(this, "DoStateTransition");

		}

		void DoStateTransition(Notification n)
		{
			if(Time.frameCount == _lastStateTransition)
			{
				//hack to not start the tween on the same frame as the sim thread
				return;
			}
			_lastStateTransition = Time.frameCount;

			// Direct cast: any other data type in the notification throws here.
			TransitionAnatomyState transitionAnatomyState = (TransitionAnatomyState)n.data;

			tweenColors.Clear();

			tweenDuration = transitionAnatomyState.transitionDuration;
			tweenCurrentTime = 0;

			//add all the colors that are now invisible
			foreach(KeyValuePair<GameObject, Color> kvp in gameObjectToColorLookup)
			{
				if(kvp.Value != Color.white)
				{
					tweenColors.Add(kvp.Key, new AppearanceTweenData(kvp.Value, Color.white));
				}
			}

			//finally add or update all of the colors that are being tweened to
			foreach(AppearanceData data in transitionAnatomyState.finalState.appearances)
			{
				GameObject go = SceneObjectController.use.GetGOByID(data.objectID);

				// Objects the scene controller cannot find, or that have not finished
				// registration, are skipped.
				if(go != null && gameObjectToColorLookup.ContainsKey(go))
				{
					// Already at its target, so no tween; e.g. an object currently red whose final
					// state is red is dropped even though the loop above queued it to white.
					if(gameObjectToColorLookup[go] == data.color)
					{
						tweenColors.Remove(go);
					}
					else if(tweenColors.ContainsKey(go))
					{
						tweenColors[go].endColor = data.color;
					}
					else
					{
						tweenColors.Add(go, new AppearanceTweenData(gameObjectToColorLookup[go], data.color));
					}
				}
			}

			// Update picks this up from the next frame; the blend starts at time zero.
			doTween = true;
		}

		void Update()
		{
			if(doTween)
			{
                tweenCurrentTime += Time.deltaTime;
				// Progress as a fraction of the duration; e.g. with a 2 second duration, 0.5
				// seconds in gives 0.25. A zero duration gives an infinite ratio after the first
				// frame, which clamps to 1 below.
				float perc = tweenCurrentTime / tweenDuration;
				if (perc >= 1f)
				{
					// Clamping to 1 makes the final frame land exactly on the end colors before
					// the tween stops.
					perc = 1;
					doTween = false;
				}

				foreach(KeyValuePair<GameObject, AppearanceTweenData> kvp in tweenColors)
				{
					// Writes the blended color into the shared table first, because ApplyColor
					// reads it from there rather than taking it as an argument.
					gameObjectToColorLookup[kvp.Key] = Color.Lerp(kvp.Value.startColor, kvp.Value.endColor, perc);
					ApplyColor(kvp.Key);	
				}
			}
		}

		void LateUpdate()
		{
			// Pressing A reapplies the stored color to every registered object.
			if (Input.GetKeyDown(KeyCode.A))
			{
				foreach (KeyValuePair<GameObject, Color> kvp in gameObjectToColorLookup)
				{
					ApplyColor(kvp.Key);
				}
			}
			

            if (toRegsiter.Keys.Count > 0)
            {
				//register any objects that have been waiting a while for their color to be set
				List<GameObject> toRemove = new List<GameObject>();
				toRemove.Clear();
                foreach (KeyValuePair<GameObject, float> kvp in toRegsiter)
                {
                    // An object is handled only once its registration time plus timeDiff has
                    // passed.
                    if (kvp.Value + timeDiff < Time.time)
                    {
                        bool shouldAdd = true;

						// Second qualifying pass: material records already exist from an earlier
						// frame, so the color entry can be created.
						if(gameObjectToShaderDetailsLookup.ContainsKey(kvp.Key))
						{
							List<ShaderDetails> details = gameObjectToShaderDetailsLookup[kvp.Key];

							int setupMaterials = 0;
							foreach(ShaderDetails deet in details)
							{
								if(deet.isSetup)
								{
									setupMaterials++;
								}
							}

							// ShaderDetails sets isSetup at the end of its constructor, so records
							// built by the code below normally pass this check on the next
							// qualifying frame.
							if(setupMaterials == details.Count)
							{
								//register color object
								shouldAdd = false;
								toRemove.Add(kvp.Key);
								// New objects start as half-transparent white; Dictionary.Add
								// throws if the object already has a color entry.
								gameObjectToColorLookup.Add(kvp.Key, new Color(1f,1f,1f, .5f));
							}
							else
							{
								Debug.Log("not setup yet: " + kvp.Key.name);
								//register shader details
								shouldAdd = true;
								// Incomplete records are discarded and rebuilt just below, and the
								// object stays queued.
								gameObjectToShaderDetailsLookup.Remove(kvp.Key);

							}
						}
						

						// First qualifying pass: builds the material records but leaves the object
						// queued, so its color entry is only added on a later frame.
						if(shouldAdd)
						{ 
							//register shader details
							List<ShaderDetails> shaderDetails = new List<ShaderDetails>();
							// Renderer.materials hands out the renderer's own material instances,
							// so recoloring one object does not change others sharing the asset.
							foreach (Material m in kvp.Key.GetComponent<Renderer>().materials)
							{
								shaderDetails.Add(new ShaderDetails(m));
							}
							gameObjectToShaderDetailsLookup.Add(kvp.Key, shaderDetails);
						}
					}
                }

				// Removal is deferred because a dictionary cannot be modified while it is being
				// enumerated.
				foreach(GameObject go in toRemove)
				{
					toRegsiter.Remove(go);
				}
            }
		}

		/// <summary>
		/// Pushes the object's stored color into each of its materials; both static tables must
		/// hold the object or the indexers throw.
		/// </summary>
		public void ApplyColor(GameObject go)
		{

			Color objectColor = gameObjectToColorLookup[go];

			// Alpha below 0.01 counts as hidden; the layer check makes repeated calls cheap once
			// the object is already hidden.
			if(objectColor.a < 0.01f)
			{
				//hide or remove it -- so disable the renderer and collider
				if(go.layer != AppearanceController.use.hiddenLayer)
				{
					objectColor.a = 0;
					go.GetComponent<Renderer>().enabled = false;
					if(go.GetComponent<Collider>() != null)
					{
						go.GetComponent<Collider>().enabled = false;
					}
					
					go.layer = AppearanceController.use.hiddenLayer;
				}
			}
			else
			{
				// Only on the change from hidden to visible are renderers, collider and layer
				// touched.
				if(go.layer != AppearanceController.use.visibleLayer)
				{
                    MeshRenderer meshRenderer = go.GetComponent<MeshRenderer>();
                    SkinnedMeshRenderer skinnedMeshRenderer = go.GetComponent<SkinnedMeshRenderer>();
					bool animOn = false;
					// Searches every AnimationGUI_Rigged under the content interface; one that is
					// active, enabled and has animations on is enough to prefer the skinned
					// renderer.
					AnimationGUI_Rigged[] animGUIs = ContentInterfaceManager.use.gameObject.GetComponentsInChildren<AnimationGUI_Rigged>();
					foreach(AnimationGUI_Rigged animGUI in animGUIs)
					{
						if(animGUI.gameObject.activeSelf && animGUI.enabled && animGUI.animationsOn)
						{
							animOn = true;
						}
					}
					
					if(animOn)
					{
						if(skinnedMeshRenderer != null)
						{
							skinnedMeshRenderer.enabled = true;
						}
						else
						{
							go.GetComponent<Renderer>().enabled = true;
						}
					}
					
                    else if (meshRenderer != null)
                    {
                        meshRenderer.enabled = true;
                    }
					else
					{
						go.GetComponent<Renderer>().enabled = true;
					}
					if(go.GetComponent<Collider>() != null)
					{
						go.GetComponent<Collider>().enabled = true;
					}
					
					go.layer = AppearanceController.use.visibleLayer;
				}
				
				Color baseColor = objectColor;
				foreach(ShaderDetails deet in gameObjectToShaderDetailsLookup[go])
				{
					// Reset per material so that tinting for one material does not carry into the
					// next.
					objectColor = baseColor;
                    // A non-white grey is treated as a shade and multiplied by the material's own
                    // starting color; e.g. grey 0.5 on a starting color of (1, 0.8, 0.6) gives
                    // (0.5, 0.4, 0.3) with alpha kept.
                    if (objectColor != Color.white && objectColor.r == objectColor.g && objectColor.g == objectColor.b)
                    {
                        Color nextColor = new Color(objectColor.r * deet.startingColor.r, objectColor.g * deet.startingColor.g, objectColor.b * deet.startingColor.b, objectColor.a);
						objectColor = nextColor;
                    }
					
                    if (deet.baseTransparentColor < 1f)
					{
						// Scales by the material's own alpha; e.g. a material created at alpha 0.5
						// shown at 0.8 ends up at 0.4.
						objectColor.a = deet.baseTransparentColor * objectColor.a;
                    }

					if (deet.alternateColorName != string.Empty)
					{
						deet.material.SetColor(deet.alternateColorName, objectColor);
					}
					else
					{
						deet.material.color = objectColor;
					}

					// Below 0.9 alpha the transparent shader is used, so a fade switches shader
					// partway through the tween.
					if (objectColor.a < .9f)
					{
						deet.material.shader = deet.transparentShader;
					}
					else
					{
						deet.material.shader = deet.opaqueShader;
					}

					// With the opaque shader active, pure white means restore the material's
					// original color, so white acts as "no recolor".
					if (deet.material.shader == deet.opaqueShader)
					{
						if(deet.alternateColorName != string.Empty)
						{
							if(objectColor == Color.white)
							{
								deet.material.SetColor(deet.alternateColorName, deet.startingColor);
							}
							else
							{
								deet.material.SetColor(deet.alternateColorName, objectColor);
							}
						}
						else
						{
							// Checks the color just written to the material, which equals
							// objectColor, so for white this restores startingColor.
							if(deet.material.color == Color.white)
							{
								deet.material.color = deet.startingColor;
							}
							else
							{
								deet.material.color = objectColor;
							}
						}
					}
					else
					{
						// With the transparent shader, white also restores the starting color;
						// this branch writes material.color even when an alternate color property
						// is set.
						if (objectColor == Color.white)
						{
							deet.material.color = deet.startingColor;
						}
						else
						{
                deet.material.color = objectColor;
						}
   					}

					if(deet.hasMainTexture)
					{
						// Restores the remembered texture only if a shader swap left the material
						// without one.
						if (deet.baseTexture != null && deet.material.mainTexture == null)
						{
							deet.material.mainTexture = deet.baseTexture;
						}
					}
				}
			}
		}

		public void Register(GameObject go)
		{
            // Dictionary.Add throws if the object is registered again before LateUpdate has
            // finished with it.
            toRegsiter.Add(go, Time.time);
		}

		/// <summary>
		/// Chooses a Standard-shader render mode from alpha: at or below 0.05 gives fade, below
		/// 0.95 gives fade since mode stays -1, and anything higher gives opaque since
		/// opaqueTexture stays false.
		/// </summary>
		private void AutoSetRenderMode( Material m, Color c)
		{
			float mode = -1;
			bool opaqueTexture = false;
			int layer = (-1);
			if (c.a <= .05f)
			{
				layer = LayerMask.NameToLayer("Hidden");
				SetRenderMode(m, "fade");
			}
			else if (c.a < .95f)
			{
				layer = LayerMask.NameToLayer("Anatomy");
				if (mode == 3)
				{
					SetRenderMode(m, "transparent");
				}
				else
				{
					SetRenderMode(m, "fade");
				}
			}
			else
			{
				layer = LayerMask.NameToLayer("Anatomy");
				if (opaqueTexture)
				{
					SetRenderMode(m, mode);
				}
				else
				{
					SetRenderMode(m, "opaque");
				}
			}
		}

		/// <summary>
		/// Reapplies the mode the material already stores in _Mode; values other than 0 to 3 leave
		/// it unchanged.
		/// </summary>
		private void InitRenderMode(Material mat)
		{
			float mode = mat.GetFloat("_Mode");
			if (mode == 0)
			{
				SetRenderMode(mat, "opaque");
			}
			else if (mode == 1)
			{
				SetRenderMode(mat, "cutout");
			}
			else if (mode == 2)
			{
				SetRenderMode(mat, "fade");
			}
			else if(mode == 3)
			{
				SetRenderMode(mat, "transparent");
			}
		}

		/// <summary>
		/// Maps numeric modes 1, 2 and 3 to cutout, fade and transparent; every other value,
		/// including 0 and -1, becomes opaque.
		/// </summary>
		private void SetRenderMode(Material material, float mode)
		{
			if (mode == 1)
			{
				SetRenderMode(material, "cutout");
			}
			else if (mode == 2)
			{
				SetRenderMode(material, "fade");
			}
			else if (mode == 3)
			{
				SetRenderMode(material, "transparent");

			}
			else
			{
				SetRenderMode(material, "opaque");
			}
		}

		/// <summary>
		/// Writes the Standard-shader blend factors, depth writes, keywords and render queue for a
		/// named mode; a null material or an unknown name changes nothing.
		/// </summary>
		private void SetRenderMode(Material material, string mode)
		{
            if (material == null)
            {
                return;
            }
            switch (mode)
            {
                case "opaque":
                    material.SetFloat("_Mode", 0);
                    material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                    material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
                    material.SetInt("_ZWrite", 1);
                    material.DisableKeyword("_ALPHATEST_ON");
                    material.DisableKeyword("_ALPHABLEND_ON");
                    material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                    // A render queue of -1 lets the shader's own queue apply.
                    material.renderQueue = -1;

                    break;

                case "cutout":
                    material.SetFloat("_Mode", 1);
                    material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                    material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
                    material.SetInt("_ZWrite", 1);
                    material.EnableKeyword("_ALPHATEST_ON");
                    material.DisableKeyword("_ALPHABLEND_ON");
                    material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                    // 2450 places cutout geometry after opaque objects and before transparent
                    // ones.
                    material.renderQueue = 2450;

                    break;

                // Fade blends with source alpha so the whole surface, lighting included, fades
                // out.
                case "fade":
                    material.SetFloat("_Mode", 2);
                    material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
                    material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                    material.SetInt("_ZWrite", 0);
                    material.DisableKeyword("_ALPHATEST_ON");
                    material.EnableKeyword("_ALPHABLEND_ON");
                    material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                    // Fade and transparent both draw in the transparent queue with depth writes
                    // off so objects behind stay visible.
                    material.renderQueue = 3000;

                    break;
                // Transparent uses premultiplied alpha, keeping highlights visible while the
                // surface fades.
                case "transparent":
                    material.SetFloat("_Mode", 3);
                    material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                    material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                    material.SetInt("_ZWrite", 0);
                    material.DisableKeyword("_ALPHATEST_ON");
                    material.DisableKeyword("_ALPHABLEND_ON");
                    material.EnableKeyword("_ALPHAPREMULTIPLY_ON");
                    material.renderQueue = 3000;

                    break;
            }
		}
	}

	/// <summary>
	/// Captures the appearance data of a set of objects so a later undo can send it back out as one
	/// recolor request.
	/// </summary>
	public class Appearance_Undo
	{
		public List<AppearanceData> startAppearancData;
		public Appearance_Undo(List<GameObject> gos)
		{
			startAppearancData = new List<AppearanceData>();
			foreach(GameObject go in gos)
			{
				// Objects without an Appearance are skipped, so the saved list can be shorter than
				// the input.
				Appearance ape = AppearanceController.use.GetAppearance(go);
				if(ape == null)
				{
					continue;
				}
				startAppearancData.Add(ape.myData);
			}
		}

		public void RegisterUndo()
		{
			// Hands the undo manager a delegate bound to this instance, so the snapshot stays
			// alive until the undo runs.
			UndoManager.UndoActionDelegate del = UndoAction;
			UndoManager.use.AddUndoAction(del);
		}

		public void UndoAction()
		{
            // Posts the saved list as notification data with AppearanceController.use as sender;
            // the observers of "SetObjectsColor" apply it.
            NotificationCenter.DefaultCenter().PostNotification(AppearanceController.use, "SetObjectsColor", startAppearancData);
		}
	}
}
