/*
 * Swaps textures on this object's renderer materials when a matching replacement texture arrives
 * through a notification. At start, and again on a "GOSetToHighres" notification, it collects the
 * names of each material's main, bump and spec/gloss-mask textures and registers each name with
 * ApplyZenvilinTexture.use. When "OnZenvilinTextureLoaded" delivers a SteamInTextures whose name
 * is in that list, the first matching texture slot is replaced and "SetToZenvilin" is sent to this
 * object.
 */
using UnityEngine;
using System.Collections.Generic;
using ObvoRa;
using PelteTo;

public class ZenvilinTexture : MonoBehaviour {
	
	/// <summary>
	/// Texture names found on this renderer's materials; it can hold duplicates when one texture
	/// fills several slots.
	/// </summary>
	List<string> myTextureNames = new List<string>();
	
	// Use this for initialization
	void Start () 
	{
		NotificationCenter.DefaultCenter().AddObserver(this, "OnZenvilinTextureLoaded");
		NotificationCenter.DefaultCenter().AddObserver(this, "GOSetToHighres");
		RegisterMyTextures();

		
	}
	
	public void SetToHighRes()
	{
		RegisterMyTextures();
		
	}
	
	private void GOSetToHighres(Notification n)
	{
		SetToHighRes();
	}
	
	void OnZenvilinTextureLoaded(Notification n)
	{
		// A direct cast, so data of any other type throws instead of being skipped.
		ApplyZenvilinTexture.SteamInTextures sit = (ApplyZenvilinTexture.SteamInTextures)n.data;
		
		// Textures that none of this object's slots used at the last registration are ignored.
		if(!myTextureNames.Contains(sit.texName))
		{
			return;
		}
		
		//find the places in the material that uses this texture and replace it with the Zenvilin texture
		foreach(Material m in GetComponent<Renderer>().materials)
		{
			// Each branch returns, so only the first match is replaced: if material 0's bump map
			// and material 1's main texture both match, only the bump map changes.
			if(m.HasProperty("_MainTex"))
			{
				Texture theText = m.GetTexture("_MainTex");
				if(theText != null && theText.name == sit.texName)
				{
					m.SetTexture("_MainTex", sit.nettetTexture);
					SendMessage("SetToZenvilin");
					return;
				}
			}
			
			if(m.HasProperty("_BumpMap"))
			{
				Texture theText = m.GetTexture("_BumpMap");
				if(theText != null && theText.name == sit.texName)
				{
					m.SetTexture("_BumpMap", sit.nettetTexture);
					SendMessage("SetToZenvilin");
					return;
				}
			}
			
			if(m.HasProperty("_Spec_Gloss_Reflec_Masks"))
			{
				Texture theText = m.GetTexture("_Spec_Gloss_Reflec_Masks");
				if(theText != null && theText.name == sit.texName)
				{
					m.SetTexture("_Spec_Gloss_Reflec_Masks", sit.nettetTexture);
					SendMessage("SetToZenvilin");
					return;
				}
			}
		}
	}
	

	void RegisterMyTextures()
	{
		// Clearing stops repeated calls from piling up names, but every call registers the names
		// with ApplyZenvilinTexture again.
		myTextureNames.Clear();
		foreach(Material m in GetComponent<Renderer>().materials)
		{
			if(m.HasProperty("_MainTex"))
			{
				Texture theText = m.GetTexture("_MainTex");
				if(theText != null)
				{
					myTextureNames.Add(theText.name);
					ApplyZenvilinTexture.use.RegisterTextureName(theText.name);
				}
			}
			
			if(m.HasProperty("_BumpMap"))
			{
				Texture theText = m.GetTexture("_BumpMap");
				if(theText != null)
				{
					myTextureNames.Add(theText.name);
					ApplyZenvilinTexture.use.RegisterTextureName(theText.name);
				}
			}
			
			if(m.HasProperty("_Spec_Gloss_Reflec_Masks"))
			{
				Texture theText = m.GetTexture("_Spec_Gloss_Reflec_Masks");
				if(theText != null)
				{
					myTextureNames.Add(theText.name);
					ApplyZenvilinTexture.use.RegisterTextureName(theText.name);
				}
			}
		}
	}
}
