/// <summary>
/// One built-in session of a sessionList resource (XML root ArrayOfSessionListItem).
/// </summary>
public class SessionListItem
{
	public string title;
	public string discription;
	public string sessionFile;
}
