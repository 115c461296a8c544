using UnityEngine;

/// <summary>
/// Owns the NGUI panel for the lesson controls (gauges, buttons, text boxes, animation menus) and adds
/// them from their prefabs as its children, stacked in a column from the bottom up.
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
  
  void Awake()
  {
  	use = this;
  }
  
  public CSGauge AddGauge()
  {
  	return AddToColumn(gaugePrefab).GetComponent<CSGauge>();
  }
  
  public CSTextButton_Toggle AddButton()
  {
  	return AddToColumn(buttonPrefab).GetComponent<CSTextButton_Toggle>();
  }
  
  public CSTextBox AddTextBox()
  {
  	return AddToColumn(textBoxPrefab).GetComponent<CSTextBox>();
  }
  
  public AnimationGUI_Rigged AddAnimation()
  {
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
}
