using UnityEngine;

/// <summary>
/// For displaying a text button that can have a binary state
/// </summary>
public class  CSTextButton_Toggle : MonoBehaviour
{
  public UILabel myLabel;
  
  public UISprite myBackground;

  public UISprite myBorder;
    
  // color of the border when this button is in the 'toggled' state
  public Color borderColorWhenToggled = Color.green;
  
  // color of the border when this button is in the 'untoggled' state
  UIWidget _myWidget;
  Color borderColorWhenNotToggled = Color.white;
  
  public event System.Action OnButtonClick;
  
  public void SetToggledState(bool isToggled)
  {
    if (isToggled)
    {
      TweenColor.Begin(myBorder.gameObject, 0.5f, borderColorWhenToggled);
    }
    else
    {
      TweenColor.Begin(myBorder.gameObject, 0.5f, borderColorWhenNotToggled);
    }
  }
  
  public void SetLabel(string label)
  {
  	myLabel.text = label;
  }
  
  public void SetSize(Vector2 size)
  {
  	_myWidget.width = (int)size.x;
  	_myWidget.height = (int)size.y;
  }
  
  public void Setup(string label, Vector2 size, Vector3 position)
  {
  	transform.localPosition = position;
  	SetLabel(label);
  	SetSize(size);
  }
  
  void Awake()
  {
  	_myWidget = GetComponent<UIWidget>();
  }
  
  void OnClick()
  {
  	if (OnButtonClick != null)
  	  OnButtonClick();
  }
}
