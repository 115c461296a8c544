using UnityEngine;

/// <summary>
/// Button that uses a uibutton instead of of a uibuttoncolor
/// </summary>
public class UISimpleTextButton : MonoBehaviour
{
  public RectOffset padding = null;
  public UILabel label = null;
  public UISprite background = null;
  
  // This isn't the best design, but its easy and will reduce garbage
  public string displayText
  {
    get { return label.text; }
    set
    {
      if (value != label.text)
      {
        label.text = value;
        UpdateButton();
      }
    }
  }
  
  public void UpdateButton()
  {
    label.text = displayText;
    label.MarkAsChanged();
    
    // adds fudging for sprites
    background.height = label.height + 23;
    background.width = label.width + 18;
    background.MarkAsChanged();
    
    NGUITools.AddWidgetCollider(gameObject);
  }
}
