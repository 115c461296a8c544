/*
 * Metadata record for one stored document: bucket, file name and extension, host, URL, owner ids,
 * flags and dates. The copy constructor copies all fifteen properties from another record.
 * HasChanged compares those same properties one at a time, so the two methods must be kept in step
 * when a property is added.
 */
using System;

public class CSContent
{
	public CSContent(){}

	/// <summary>
	/// content must not be null; every property is read from it.
	/// </summary>
	public CSContent( CSContent content )
	{
		active = content.active;
		bucketname = content.bucketname;
		creation_date = content.creation_date;
		creatorid = content.creatorid;
		docid = content.docid;
		editorid = content.editorid;
		extension = content.extension;
		filename = content.filename;
		fqdn = content.fqdn;
		model = content.model;
		organizationid = content.organizationid;
		s3url = content.s3url;
		secure = content.secure;
		ssl = content.ssl;
		update_date = content.update_date;
	}

	public bool active { get; set; }
	public string bucketname { get; set; }
	public DateTime creation_date { get; set; }
	public string creatorid { get; set; }
	public string docid { get; set; }
	public string editorid { get; set; }
	public string extension { get; set; }
	public string filename { get; set; }
	public string fqdn { get; set; }
	public string model { get; set; }
	public string organizationid { get; set; }
	public string s3url { get; set; }
	public bool secure { get; set; }
	public bool ssl { get; set; }
	public DateTime update_date { get; set; }

	/// <summary>
	/// Returns true at the first property that differs and false only when all fifteen match.
	/// Strings compare by value, and DateTime values compare by ticks, so the Kind is ignored. A
	/// null argument throws NullReferenceException.
	/// </summary>
	public bool HasChanged( CSContent content )
	{
		if( content.active != active ) return true;
		if( content.bucketname != bucketname ) return true;
		if( content.creation_date != creation_date ) return true;
		if( content.creatorid != creatorid ) return true;
		if( content.docid != docid ) return true;
		if( content.editorid != editorid ) return true;
		if( content.extension != extension ) return true;
		if( content.filename != filename ) return true;
		if( content.fqdn != fqdn ) return true;
		if( content.model != model ) return true;
		if( content.organizationid != organizationid ) return true;
		if( content.s3url != s3url ) return true;
		if( content.secure != secure ) return true;
		if( content.ssl != ssl ) return true;
		if( content.update_date != update_date ) return true;

		return false;
	}
}
