using UnityEngine;
using PelteTo;
using I2.Loc;

public class CSListItem : MonoBehaviour 
{
	public UILabel Title;
	public UILabel Description;
	public UILabel Category;
	public UITexture IconTexture;
	public UISprite IconBackground;
	
	private CSData_ManifestItem _myData;
	public CSData_ManifestItem myData
	{
		get
		{
			return _myData;
		}
		
		set
		{
			_myData = value;
			
			string translatedTitle = ScriptLocalization_CS.Get(_myData.titleTranslationFrame.ToString());
			if(translatedTitle == null || translatedTitle == string.Empty || translatedTitle == _myData.titleTranslationFrame.ToString())
				Title.text = _myData.title;
			else
				Title.text = translatedTitle;

			string translatedCategories = ScriptLocalization_CS.Get(_myData.catagoryTranslationFrame.ToString());
			if(translatedCategories == null || translatedCategories == string.Empty || translatedCategories == _myData.catagoryTranslationFrame.ToString())
				Category.text = _myData.catagory;
			else
				Category.text = translatedCategories;
		
			string translatedDesc = ScriptLocalization_CS.Get(_myData.discTranslationFrame.ToString());
			if(translatedDesc == null || translatedDesc == string.Empty || translatedDesc == _myData.discTranslationFrame.ToString())
				Description.text = _myData.disc;
			else		
				Description.text = translatedDesc;
			
			IconBackground.color = _myData.GetMyColor();
			
			if(IconBackground.color.a < 0.5f)
			{
				IconBackground.color = new Color( IconBackground.color.r, 
				                                  IconBackground.color.g, 
				                                  IconBackground.color.b, 1f );
			}
			Color catTextColor;
			if(!QuareRaTOCController.catagoryColorDict.TryGetValue(_myData.catagory, out catTextColor))
			{
				catTextColor = Color.white;
			}
			
			Category.color = catTextColor;

			IconTexture.mainTexture = _myData.GetMyThumbnail();
			
			gameObject.name = _myData.title;
		}
	}

	// normally don't use OnClick(), but we are using an animated button, and there's a duality with PC and mobile
	// on PC, the click just needs to happen when the mouse goes up. On mobile, we sometimes scroll through the list,
	// and we don't want to be clicking when we're scrolling.
	void OnClick()
	{
		if(_myData == null)
		{
			Debug.Log("No data found for this cs list item. Might just be the empty list item spacer.");		
			return;
		}

		AnalyticsData.use.currentLoadTrigger = AnalyticsData.LoadTrigger.New;
		
		// check for unsaved
		if(UnsavedController.use.ShowUnsavedMenu() )
		{
			UnsavedController.use.StartNewCSSessionOnSave(myData);
		}
		else
			CompleteOnClick();
	}
	
	void CompleteOnClick()
	{
		// flag that session is now savable so that the inspector item will show on desktop to save
		SessionManager.use.sessionCanBeSaved = true;
		SessionManager.use.sessionCanBeSavedAs = true;
		SessionManager.use.ClearSession();
		
		SessionManager.use.currentSessionTitle = _myData.title;
		
		CollectionManager.use.LoadEntireCollection( _myData.dataName );
		ViewerEditorController.use.mode = ViewerEditorController.Mode.Editor;
		
		// broadcast messages 
		NotificationCenter.DefaultCenter().PostNotification(this,"CSListItemClicked",_myData.dataName);
	}
}
