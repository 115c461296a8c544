/// <summary>
/// Base record carrying a Status code and a Message string.
/// </summary>
public class EvroNoBase
{
    public EvroNoBase()
    {
    }

    public int Status { get; set; }
    public string Message { get; set; }
}
