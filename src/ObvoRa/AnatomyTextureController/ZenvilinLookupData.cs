/// <summary>
/// Holds three strings for one texture lookup, each defaulting to empty.
/// </summary>
public class ZenvilinLookupData
{
	public string zenvilinTextureName = string.Empty;
	public string textureName = string.Empty;
	public string localPath = string.Empty;
}
