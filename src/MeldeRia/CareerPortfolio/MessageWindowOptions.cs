/// <summary>
/// What the file browser's message window shows: a title, a message and the texts of its two buttons.
/// </summary>
public class MessageWindowOptions
{
    public string title;
    public string msg;
    public string b1Text;
    public string b2Text;
}
