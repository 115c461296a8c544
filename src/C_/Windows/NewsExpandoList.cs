/*
 * Builds news entries: each AddNewsItem call instantiates listItemPrefab under list1 and fills its
 * ExpandoList_NewsItem component. NewsWindow finds this component with FindObjectOfType and feeds
 * it items.
 */
using UnityEngine;
using I2.Loc;

public class NewsExpandoList : MonoBehaviour 
{
	public ExpandoList_Container list1;
	public GameObject listItemPrefab;
	public int list1Count = 5;
	

	
	private void Awake()
	{

	}
	
	private void Start()
	{

	}
	
	
	public void AddNewsItem(string titleToSet, string messagePreviewToSet, string messageToSet, string urlToSet)
	{
		GameObject go = NGUITools.AddChild(list1.gameObject, listItemPrefab);
		
		// The new item and its direct children take this object's layer; deeper descendants keep
		// the prefab's layer.
		go.layer = gameObject.layer;
		
		foreach(Transform child in go.transform)
		{
		 	child.gameObject.layer = gameObject.layer;
		}
		


		
		// The prefab must carry ExpandoList_NewsItem, or nl is null and the next call throws.
		ExpandoList_NewsItem nl = go.GetComponent<ExpandoList_NewsItem>();
		nl.SetNewsValues(titleToSet, messagePreviewToSet, messageToSet, urlToSet);
	}
	
	
	public void ToggleList1()
	{
		list1.ToggleListVisibility();
	}
	
}
