/*
 * Shows a coloured outline copy of this object's mesh while the object is selected or hovered, and
 * refreshes it whenever SelectionHasChanged is posted.
 */
using UnityEngine;
using ObvoRa;

public class OutlineHighlight : MonoBehaviour 
{
	public Material outlineMaterial;
	
	public Color hovorColor;
	public Color selectedColor;
	
	public GameObject myOutline
	{
		get;
		set;
	}
	
	private bool isHover = false;
	private bool isSelected = false;
	
	/// <summary>
	/// Per-instance copy of outlineMaterial, so colour changes affect only this object's outline.
	/// </summary>
	Material myMaterial;
	
	void Start()
	{
		NotificationCenter.DefaultCenter().AddObserver(this, "SelectionHasChanged");
		myOutline = MakeOutlineObject(gameObject);
		myOutline.SetActive(false);
	}
	
	void UpdateOutline()
	{				
		// The selected colour takes precedence over the hover colour; with neither flag set, the
		// outline is hidden.
		if(isSelected == true)
		{
			myMaterial.SetColor("_OutlineColor", selectedColor);
			myOutline.SetActive(true);
		}
		else if(isHover == true)
		{	
			myMaterial.SetColor("_OutlineColor", hovorColor);
			myOutline.SetActive(true);
		}
		else
		{
			myOutline.SetActive(false);
		}
	}
	
	void SelectionHasChanged(Notification n)
	{
		// The flag is recomputed from scratch on each notification, so a deselection made through
		// any path hides the outline.
		if(CASelection.use.selection.Contains(gameObject))
		{
			isSelected = true;
		}
		else
		{
			isSelected = false;
		}
		
		UpdateOutline();	
	}
	
	/// <summary>
	/// Returns null when the original has no MeshFilter. Otherwise the copy shares the original's
	/// mesh, copies its pose and becomes its child, so it follows later movement.
	/// </summary>
	GameObject MakeOutlineObject(GameObject original)
	{
		MeshFilter mfOriginal = original.GetComponent<MeshFilter>();
		
		if(mfOriginal == null)
		{
			return null;
		}
		
		GameObject outlineGO = new GameObject(original.name + "_high");
		outlineGO.transform.parent = original.transform.parent;
		outlineGO.transform.localScale = original.transform.localScale;
		outlineGO.transform.position = original.transform.position;
		outlineGO.transform.rotation = original.transform.rotation;
		
		MeshFilter mf = outlineGO.AddComponent<MeshFilter>();
		mf.sharedMesh = mfOriginal.sharedMesh;
		
		MeshRenderer mr = outlineGO.AddComponent<MeshRenderer>();
		
		myMaterial = new Material(outlineMaterial);
		mr.material = myMaterial;
		
		outlineGO.transform.parent = transform;
		
		return outlineGO;
	}
}
