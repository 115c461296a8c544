/*
 * Builds one labelled button for each tag of the first selected object, then grows the background
 * sprite to fit them.
 */
using UnityEngine;
using PelteTo;
using ObvoRa;

public class GenerateTagList : MonoBehaviour
{
	public GameObject buttonPrefab;
	
	public GameObject primaryObject
	{
		get;
		set;
	}
	
	void Awake()
	{
		if(CASelection.use.selection.Count == 0)
		{
			return;
		}
		
		primaryObject = CASelection.use.selection[0];
		
		Tags tags = primaryObject.GetComponent<Tags>() as Tags;
		
		if(tags == null || tags.myTags.Count == 0)
		{
			return;
		}
		
		// Buttons start at y -38 and step down 16 units each, so three tags sit at -38, -54 and
		// -70.
		Vector2 tagPos = new Vector2(-1, -38);
		
		foreach(string s in tags.myTags)
		{
			GameObject tagButton = GameObject.Instantiate(buttonPrefab) as GameObject;
			tagButton.transform.parent = transform;
			tagButton.transform.localPosition = tagPos;
			tagButton.transform.localRotation = Quaternion.identity;
			tagButton.transform.localScale = Vector3.one;
			tagButton.name = s;
			
			UILabel label = tagButton.GetComponentInChildren<UILabel>() as UILabel;
			if(label != null)
			{
				label.text = s;
				label.MarkAsChanged();
			}
			
			tagPos.y += -16;
		}

		Transform trans = transform.FindChild("Background");

		UISprite sprite = trans.GetComponent<UISprite>();
		
		int height = sprite.height;
		
		// The background grows by the same 16-unit step per tag, so three tags add 48. The
		// collider is re-added afterward to match the new size.
		height += 16 * tags.myTags.Count;
		
		sprite.height = height;
		
		NGUITools.AddWidgetCollider(trans.gameObject);
		
		sprite.MarkAsChanged();		
	}
}
