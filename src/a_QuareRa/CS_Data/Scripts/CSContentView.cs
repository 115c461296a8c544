/// <summary>
/// Adds view fields (csmodel, description, title, userid, shorturl, iscsx) to the content record.
/// The copy constructor copies the base fields and then these. HasChanged is an overload, not an
/// override: it checks the six new fields first and then the base fields, but a call through a
/// CSContent reference runs only the base comparison.
/// </summary>
public class CSContentView : CSContent
{
	public CSContentView(){}

	public CSContentView( CSContentView content ) : base( content )
	{
		csmodel = content.csmodel;
		description = content.description;
		title = content.title;
		userid = content.userid;
		shorturl = content.shorturl;
		iscsx = content.iscsx;
	}

	public string csmodel { get; set; }
	public string description { get; set; }
	public string title { get; set; }
	public string userid { get; set; }
	public string shorturl { get; set; }
	public bool iscsx { get; set; }

	public bool HasChanged( CSContentView content )
	{
		if( content.csmodel != csmodel ) return true;
		if( content.description != description ) return true;
		if( content.title != title ) return true;
		if( content.userid != userid ) return true;
		if( content.shorturl != shorturl ) return true;
		if( content.iscsx != iscsx ) return true;

		return base.HasChanged( content );
	}
}
