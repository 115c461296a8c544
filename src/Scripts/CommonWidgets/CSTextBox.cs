using UnityEngine;

/// <summary>
/// For displaying a block of text among the lesson controls
/// </summary>
public class CSTextBox : MonoBehaviour
{
  public UILabel myLabel;
  
  UIWidget _myWidget;
  
  public void Setup(string text, Vector2 size, Vector3 localPos, Color textColor)
  {
  	transform.localPosition = localPos;
  	myLabel.text = text;
  	myLabel.color = textColor;
  	_myWidget.width = (int)size.x;
  	_myWidget.height = (int)size.y;
  }
  
  void Awake()
  {
  	_myWidget = GetComponent<UIWidget>();
  }
}
