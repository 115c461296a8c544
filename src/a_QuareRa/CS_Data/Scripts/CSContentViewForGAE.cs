/// <summary>
/// Content view that also carries a sessionid; the one-argument and empty constructors leave it
/// null.
/// </summary>
public class CSContentViewForGAE : CSContentView
{
	public CSContentViewForGAE(){}

	public CSContentViewForGAE( CSContentView content ) : base( content ){}

	public CSContentViewForGAE( CSContentView content, string sessionId ) : base( content )
	{
		sessionid = sessionId;
	}

	public string sessionid { get; set; }
}
