/*
 * Holds a per-language custom label for a named object, alongside its original label.
 */
using System;


namespace TaltaLor{

public class CustomLabel
{
	public String objectName = String.Empty;
	public String customLabel = String.Empty;
	public String language = String.Empty;
	public String originalLabel = String.Empty;
}
}
