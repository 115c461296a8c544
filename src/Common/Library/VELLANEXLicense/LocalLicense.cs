/*
 * Holds this machine's license keys and checks them against the machine's network hardware
 * addresses. The keys live in localKeys. LicenseValue turns them into an encrypted serialized
 * string and back again. LicenseStatus rebuilds a readable summary of each key on every read.
 * IsLicenseValid compares the MAC addresses stored with the keys against the ones GetCurrentMacs
 * finds on the machine now.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using System.Net.NetworkInformation;

namespace PelteTo
{
  [Serializable]
  public class LocalLicense
  {
    public int VersionNumber = 1;
    /// <summary>
    /// Set when the object is built and again by UpdateDate; DateTime.ToString uses the current
    /// culture's format, so the text can look different from machine to machine.
    /// </summary>
    public string DateWritten = String.Concat(DateTime.UtcNow.ToString(), " (UTC)");
    private List<string> licenseStatus;
    /// <summary>
    /// XmlIgnore keeps XmlSerializer from writing the keys in plain form, so they are saved and
    /// loaded only through the encrypted LicenseValue property.
    /// </summary>
    [XmlIgnore]
    public LocalKeys_v2 localKeys;
    
    public LocalLicense()
    {
      localKeys = new LocalKeys_v2();
      // Goes through the setter so that the getter always has a list to clear.
      LicenseStatus = new List<string>();
    }

    public void UpdateDate()
    {
      DateWritten = DateTime.UtcNow.ToString() + " (UTC)";
    }

    public List<string> LicenseStatus
    {
      get
      {
        // The getter clears and refills the same list object on each read, so a list returned
        // earlier changes as well. Entries look like "<KeyTypeName> - 12 Days Left" or
        // "<KeyTypeName> - Expired".
        licenseStatus.Clear();

        foreach (CAUserKey cauk in localKeys.keys)
        {
          string status_str = cauk.KeyTypeName + " - ";
          if (cauk.IsExpired())
          {
            status_str += "Expired";
          }
          else
          {
            status_str += cauk.DaysLeft().ToString() + " Days Left";
          }
          licenseStatus.Add(status_str);
        }
        
        return licenseStatus;
      }
      set
      {
        // Whatever is assigned here is wiped by the next get, which rebuilds the list from
        // localKeys.
        licenseStatus = value;
      }
    }
    
    public string LicenseValue
    {
      get
      {
        // The keys are serialized first and then encrypted with fixed key material; the setter
        // must pass the same four arguments to read them back.
        string licensevalue_str = Utilities.Serialize(localKeys);        
        string encrypted_str = CryptKeeper.EncryptString(licensevalue_str, "LocalKeys", "LOCAL_KEYS_PASSWORD_PLACEHOLDER", "LOCAL_KEYS_SALT_PLACEHOLDER");
        return encrypted_str;
      }
      set
      {
        string decrypted_str = string.Empty;
        try
        {
          decrypted_str = CryptKeeper.DecryptString(value, "LocalKeys", "LOCAL_KEYS_PASSWORD_PLACEHOLDER", "LOCAL_KEYS_SALT_PLACEHOLDER");
        }
        catch (Exception ex)
        {
          // If decryption fails, the warning is logged and localKeys keeps its current contents
          // instead of being replaced.
          Debug.LogWarning("Caught exception while decrypting LocalKeys_v2: " + ex.Message);
          return;
        }
        
        localKeys = Utilities.Deserialize<LocalKeys_v2>(decrypted_str);
      }
    }

    public List<string> GetCurrentMacs()
    {
      List<string> macs = new List<string>();
      foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
      {
        // PhysicalAddress.ToString gives hex digits with no separators, so 12 characters means a
        // six-byte address, e.g. "001A2B3C4D5E"; interfaces with an empty address or another
        // length are skipped.
        if (ni.GetPhysicalAddress().ToString().Trim().Length == 12)
        {
          macs.Add(ni.GetPhysicalAddress().ToString());
        }
      }
      Debug.Log("mac count: " + macs.Count.ToString());
      return macs;
    }

    public bool IsLicenseValid()
    {
      // A null localKeys means nothing has been set or read in, so no check is possible.
      if (localKeys == null)
      {
        Debug.LogWarning("localKeys object not set or read in yet");
        return false;
      }

      List<string> currentMacs = GetCurrentMacs();
      if (currentMacs.Count == 0)
      {
        Debug.LogWarning("No macs were found on the current computer. If in the editor, make sure the platform is not set to Web.");
        return false;
      }

      if (localKeys.systemMacs.Count == 0)
      {
        Debug.LogWarning("No macs were stored in the license file");
        return false;
      }

      // Counts the current addresses that also appear in the stored list; a duplicate in the
      // current list counts each time.
      float matchCount = 0;
      foreach (string mac in currentMacs)
      {
        if (localKeys.systemMacs.Contains(mac))
        {
          matchCount++;
        }
      }

      // Example: 3 stored, 2 current, 1 match gives max 3 and ratio 0.33, which passes. Because
      // the test is ratio > 0, a single shared address is enough and the ratio only separates zero
      // from non-zero.
      float max = Mathf.Max(localKeys.systemMacs.Count, currentMacs.Count);
      float ratio = matchCount / max;
      
      if (ratio > 0)
      {
        return true;
      }
      else
      {
        Debug.LogWarning("The score macs ratio wasn't high enough.");
        return false;
      }
    }
  }
}
