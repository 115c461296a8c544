/*
 * Fills a category section: it sets the title text and colour, and adds one tile per manifest item
 * under its grid, showing the item's thumbnail on the first UITexture found in the tile.
 */
using UnityEngine;

public class CSCategory : MonoBehaviour 
{
	public UILabel CategoryTitle;
	public UIGrid CategoryGrid;
	public GameObject CSTilePrefab;
	
	void Start () 
	{
		
	}

	void Update () 
	{
		
	}
	
	public void SetTitle(string title)
	{
		CategoryTitle.text = title;
	}
	
	public void SetTitleColor(Color color)
	{
		CategoryTitle.color = color;
	}
	
	public void AddModelTile(CSData_ManifestItem item)
	{
		GameObject newTile = NGUITools.AddChild(CategoryGrid.gameObject, CSTilePrefab);
		
		UITexture tileTexutre = newTile.GetComponentInChildren<UITexture>();
		
		tileTexutre.mainTexture = item.GetMyThumbnail();
	}
}
