/*
 * Holds a web session's device identifier and license key, and converts them to and from an XML
 * string with XmlSerializer. A new instance takes its device id from Unity's SystemInfo.
 * Deserialize goes through that same constructor, so a stored DeviceId replaces the current
 * device's id only when the XML contains it. Both static methods return null for null or empty
 * input.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

public class WebSessionDirectoryState {
	public const string ClassName = "WebSessionDirectoryState";

	private string _deviceId;
	private string _licenseKey;

	public WebSessionDirectoryState() {
		_deviceId = SystemInfo.deviceUniqueIdentifier;
	}

	public string DeviceId {
		get {return _deviceId;} 
		set {_deviceId = value;}
	}

	public string LicenseKey {
		get {return _licenseKey;} 
		set {_licenseKey = value;}
	}

	//-------------------------------------------------------------------
	// Deserialize()
	//-------------------------------------------------------------------
	public static WebSessionDirectoryState Deserialize(string serializedString) {
		if(string.IsNullOrEmpty(serializedString)) {
			return null;
		}

		XmlSerializer serializer = new XmlSerializer(typeof(WebSessionDirectoryState));
		XmlReaderSettings settings = new XmlReaderSettings();
		using(StringReader textReader = new StringReader(serializedString)) {
			using(XmlReader xr = XmlReader.Create(textReader, settings)) {
				return (WebSessionDirectoryState)serializer.Deserialize(xr);
			}
		}
	}
	
	//-------------------------------------------------------------------
	// Serialize()
	//-------------------------------------------------------------------
	public static string Serialize(WebSessionDirectoryState sessionToSerialize) {
		if(sessionToSerialize == null) {
			return null;
		}

		XmlSerializer xmlSerializer = new XmlSerializer(typeof(WebSessionDirectoryState));
		using(StringWriter textWriter = new StringWriter()) {
			using(XmlWriter xmlWriter = XmlWriter.Create(textWriter)) {
				xmlSerializer.Serialize(xmlWriter, sessionToSerialize);
			}
			// The inner using has already disposed the XmlWriter, which flushes its buffered
			// output; reading the text any earlier could return incomplete XML.
			return textWriter.ToString();
		}
	}
}
