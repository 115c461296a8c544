using UnityEngine;

/// <summary>
/// Owns the NGUI panel for the lesson controls (gauges, buttons, text boxes, animation menus) and adds
/// them as its children, stacked in a column from the bottom up.  A control comes from its prefab field
/// when one is set, else the prefab is built here from NGUI widgets the first time it is needed.
/// </summary>
public class ContentInterfaceManager : MonoBehaviour
{
  public static ContentInterfaceManager use;
  
  public GameObject gaugePrefab;
  public GameObject buttonPrefab;
  public GameObject textBoxPrefab;
  public GameObject animationPrefab;
  
  // space between the controls of the column
  const int padding = 5;
  
  // inactive holder of the prefabs built here, so they stay asleep and out of sight
  GameObject _builtPrefabs;
  
  void Awake()
  {
  	use = this;
  	if (GetComponent<UIPanel>() == null)
  	  gameObject.AddComponent<UIPanel>();
  }
  
  public CSGauge AddGauge()
  {
  	if (gaugePrefab == null)
  	  gaugePrefab = BuildGauge();
  	return AddToColumn(gaugePrefab).GetComponent<CSGauge>();
  }
  
  public CSTextButton_Toggle AddButton()
  {
  	if (buttonPrefab == null)
  	  buttonPrefab = BuildButton();
  	GameObject go = AddToColumn(buttonPrefab);
  	
  	// the button's collider follows the size Setup gives it
  	UIWidget widget = go.GetComponent<UIWidget>();
  	widget.onChange += delegate { FitCollider(widget); };
  	return go.GetComponent<CSTextButton_Toggle>();
  }
  
  public CSTextBox AddTextBox()
  {
  	if (textBoxPrefab == null)
  	  textBoxPrefab = BuildTextBox();
  	return AddToColumn(textBoxPrefab).GetComponent<CSTextBox>();
  }
  
  public AnimationGUI_Rigged AddAnimation()
  {
  	if (animationPrefab == null)
  	  animationPrefab = BuildAnimation();
  	return AddToColumn(animationPrefab).GetComponent<AnimationGUI_Rigged>();
  }
  
  public GameObject AddPrefab(GameObject prefab)
  {
  	return NGUITools.AddChild(gameObject, prefab);
  }
  
  // places the new control above the visible ones
  GameObject AddToColumn(GameObject prefab)
  {
  	float top = 0f;
  	foreach (Transform child in transform)
  	{
  	  UIWidget w = child.GetComponent<UIWidget>();
  	  if (w != null && child.gameObject.activeSelf)
  	    top = Mathf.Max(top, child.localPosition.y + w.localCorners[1].y);
  	}
  	
  	GameObject go = AddPrefab(prefab);
  	Vector3 bottomLeft = go.GetComponent<UIWidget>().localCorners[0];
  	go.transform.localPosition = new Vector3(padding - bottomLeft.x, top + padding - bottomLeft.y, 0f);
  	return go;
  }
  
  #region Prefabs built from code
  
  GameObject NewPrefab(string name)
  {
  	if (_builtPrefabs == null)
  	{
  	  _builtPrefabs = new GameObject("BuiltPrefabs");
  	  _builtPrefabs.SetActive(false);
  	  _builtPrefabs.transform.parent = transform;
  	  _builtPrefabs.layer = gameObject.layer;
  	}
  	GameObject go = NGUITools.AddChild(_builtPrefabs, null);
  	go.name = name;
  	return go;
  }
  
  static T AddWidget<T>(GameObject parent, string name, int width, int height, Vector3 localPos) where T : UIWidget
  {
  	GameObject go = NGUITools.AddChild(parent, null);
  	go.name = name;
  	go.transform.localPosition = localPos;
  	T widget = go.AddComponent<T>();
  	widget.width = width;
  	widget.height = height;
  	return widget;
  }
  
  static void SetAnchor(UIRect.AnchorPoint anchor, Transform target, float relative, int absolute)
  {
  	anchor.target = target;
  	anchor.relative = relative;
  	anchor.absolute = absolute;
  }
  
  // keeps the widget inside the target's rectangle, inset on every side
  static void Stretch(UIWidget widget, Transform target, int inset)
  {
  	SetAnchor(widget.leftAnchor, target, 0f, inset);
  	SetAnchor(widget.rightAnchor, target, 1f, -inset);
  	SetAnchor(widget.bottomAnchor, target, 0f, inset);
  	SetAnchor(widget.topAnchor, target, 1f, -inset);
  }
  
  static void FitCollider(UIWidget widget)
  {
  	BoxCollider box = widget.GetComponent<BoxCollider>();
  	if (box == null)
  	  box = widget.gameObject.AddComponent<BoxCollider>();
  	Vector3[] corners = widget.localCorners;
  	box.center = 0.5f * (corners[0] + corners[2]);
  	box.size = new Vector3(widget.width, widget.height, 0f);
  }
  
  GameObject BuildGauge()
  {
  	GameObject go = NewPrefab("Gauge");
  	UISprite background = go.AddComponent<UISprite>();
  	background.width = 128;
  	background.height = 64;
  	background.color = new Color(0f, 0f, 0f, 0.5f);
  	FitCollider(background);
  	
  	UISprite fill = AddWidget<UISprite>(go, "Fill", 116, 12, new Vector3(0f, -18f, 0f));
  	UISlider slider = go.AddComponent<UISlider>();
  	slider.foregroundWidget = fill;
  	
  	UILabel label = AddWidget<UILabel>(go, "Label", 120, 24, new Vector3(0f, 10f, 0f));
  	
  	CSGauge gauge = go.AddComponent<CSGauge>();
  	gauge.myLabel = label;
  	gauge.mySlider = slider;
  	return go;
  }
  
  GameObject BuildButton()
  {
  	GameObject go = NewPrefab("Button");
  	UISprite background = go.AddComponent<UISprite>();
  	background.width = 75;
  	background.height = 64;
  	background.color = new Color(0.2f, 0.2f, 0.2f, 1f);
  	FitCollider(background);
  	
  	UISprite border = AddWidget<UISprite>(go, "Border", 75, 64, Vector3.zero);
  	Stretch(border, go.transform, 0);
  	
  	UILabel label = AddWidget<UILabel>(go, "Label", 67, 56, Vector3.zero);
  	Stretch(label, go.transform, 4);
  	
  	CSTextButton_Toggle button = go.AddComponent<CSTextButton_Toggle>();
  	button.myLabel = label;
  	button.myBackground = background;
  	button.myBorder = border;
  	return go;
  }
  
  GameObject BuildTextBox()
  {
  	GameObject go = NewPrefab("TextBox");
  	UISprite background = go.AddComponent<UISprite>();
  	background.width = 300;
  	background.height = 30;
  	background.color = new Color(0f, 0f, 0f, 0.5f);
  	
  	UILabel label = AddWidget<UILabel>(go, "Label", 292, 22, Vector3.zero);
  	Stretch(label, go.transform, 4);
  	
  	CSTextBox textBox = go.AddComponent<CSTextBox>();
  	textBox.myLabel = label;
  	return go;
  }
  
  // a toggle that turns the sprite named "Checkmark" on and off, sends its click to target, and can be disabled
  static UIToggle AddToggleParts(GameObject go, GameObject target, string functionName)
  {
  	UISprite checkmark = AddWidget<UISprite>(go, "Checkmark", 20, 20, Vector3.zero);
  	UIToggle toggle = go.AddComponent<UIToggle>();
  	toggle.activeSprite = checkmark;
  	go.AddComponent<UIButton>();
  	UIButtonMessage message = go.AddComponent<UIButtonMessage>();
  	message.target = target;
  	message.functionName = functionName;
  	go.AddComponent<SetAllButtonsEnabledState>();
  	return toggle;
  }
  
  GameObject BuildAnimationToggle()
  {
  	GameObject go = NewPrefab("AnimationToggle");
  	UISprite background = go.AddComponent<UISprite>();
  	background.pivot = UIWidget.Pivot.Left;
  	background.width = 146;
  	background.height = 30;
  	background.color = new Color(0.2f, 0.2f, 0.2f, 1f);
  	FitCollider(background);
  	
  	UIToggle toggle = AddToggleParts(go, null, "AnimationButtonClicked");
  	toggle.activeSprite.transform.localPosition = new Vector3(15f, 0f, 0f);
  	UILabel labelOff = AddWidget<UILabel>(go, "LabelOff", 110, 22, new Vector3(85f, 0f, 0f));
  	UILabel labelOn = AddWidget<UILabel>(toggle.activeSprite.gameObject, "LabelOn", 110, 22, new Vector3(70f, 0f, 0f));
  	
  	AnimationButton_Rigged button = go.AddComponent<AnimationButton_Rigged>();
  	button.myToggle = toggle;
  	button.labelOn = labelOn;
  	button.labelOff = labelOff;
  	button.myButtonState = go.GetComponent<SetAllButtonsEnabledState>();
  	return go;
  }
  
  GameObject BuildAnimation()
  {
  	GameObject go = NewPrefab("AnimationInterface");
  	UISprite background = go.AddComponent<UISprite>();
  	background.pivot = UIWidget.Pivot.BottomLeft;
  	background.width = 160;
  	background.height = 42;
  	background.color = new Color(0f, 0f, 0f, 0.5f);
  	
  	AnimationGUI_Rigged gui = go.AddComponent<AnimationGUI_Rigged>();
  	gui.MyWidget = background;
  	gui.PlayToggle = BuildAnimationControl(go, "Play", 7, "PlayButtonClicked");
  	gui.PauseToggle = BuildAnimationControl(go, "Pause", 83, "PauseButtonClicked");
  	gui.AnimationToggle = BuildAnimationToggle();
  	return go;
  }
  
  // Play and Pause sit side by side along the top of the menu, which grows with its animation toggles
  static UIToggle BuildAnimationControl(GameObject gui, string name, int left, string functionName)
  {
  	UISprite background = AddWidget<UISprite>(gui, name, 70, 28, Vector3.zero);
  	background.color = new Color(0.2f, 0.2f, 0.2f, 1f);
  	SetAnchor(background.leftAnchor, gui.transform, 0f, left);
  	SetAnchor(background.rightAnchor, gui.transform, 0f, left + 70);
  	SetAnchor(background.bottomAnchor, gui.transform, 1f, -35);
  	SetAnchor(background.topAnchor, gui.transform, 1f, -7);
  	FitCollider(background);
  	
  	UIToggle toggle = AddToggleParts(background.gameObject, gui, functionName);
  	toggle.activeSprite.transform.localPosition = new Vector3(-22f, 0f, 0f);
  	AddWidget<UILabel>(background.gameObject, "Label", 44, 22, new Vector3(10f, 0f, 0f)).text = name;
  	return toggle;
  }
  
  #endregion
}
