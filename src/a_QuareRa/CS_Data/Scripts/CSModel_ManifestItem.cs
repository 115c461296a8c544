/// <summary>
/// Plain manifest entry naming a model, its major and minor versions and its file.
/// </summary>
public class CSModel_ManifestItem
{	
	public CSModel_ManifestItem(){}

	public string modelName;
	public int majorVersion;
	public int minorVersion;
	public string filename;
}
