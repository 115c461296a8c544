/*
 * Checks reading the old CALocalKeys.lic. WriteOldKeyFile serialises a LocalKeys with one expired
 * key and encrypts it with this device's unique identifier before the start. A file whose systemID
 * matches this machine is read into LocalKeyController and shows as expired. Another machine's
 * file is ignored, yet AddLocalKey and RemoveLocalKey notifications still add and remove a key.
 * Neither case authorises the standalone.
 */
using System;
using System.IO;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

public class LegacyLicenceTests : WebServiceTest
{
    /// <summary>An old-format key file (CALocalKeys.lic) as the earlier versions wrote it for one machine.</summary>
    void WriteOldKeyFile(string systemID)
    {
        // The systemID set here decides whether the start takes the stored keys.
        var old = new LocalKeys { systemID = systemID, lastDate = DateTime.Now };
        old.keys.Add(ExpiredUserKey("OLD-KEY-00001", 8));
        Directory.CreateDirectory(deviceFolder);
        File.WriteAllText(Path.Combine(deviceFolder, "CALocalKeys.lic"),
            CryptKeeper.EncryptString(Utilities.Serialize(old), "LocalKeys", SystemInfo.deviceUniqueIdentifier, "LEGACY_CRYPT_KEY_PLACEHOLDER"));
    }

    [Fact]
    public void AnOldKeyFileOfThisMachineIsReadIntoTheLocalLicenceAndShowsAsExpired()
    {
        if (Isolated()) return;
        // The systemID matches this device's identifier, so the file is accepted.
        WriteOldKeyFile(SystemInfo.deviceUniqueIdentifier);
        StartPlayer();
        Run("frames 2");

        Assert.Contains("Successfully read old license file", log);
        LocalKeyController keys = LocalKeyController.use;
        Assert.True(keys.IsUsingKey("OLD-KEY-00001"));
        Assert.Equal(new[] { "ObvoRa 3D Standalone - Expired" }, keys.myLicense.LicenseStatus);
        // Reading the file fills in the machine's MAC list.
        Assert.NotEmpty(keys.myLocalKeys.systemMacs);
        Assert.False(keys.HasValidHardwareKey());
        Assert.False(AuthorizeApplication.use.isAuthorizedForStandalone);
    }

    [Fact]
    public void AnotherMachinesFileIsIgnoredAndTheKeyPanelsNotificationsReachTheLicence()
    {
        if (Isolated()) return;
        WriteOldKeyFile("another-machine");
        StartPlayer();
        Run("frames 2");
        Assert.Contains("Machine ID is incorrect. Ignoring stored keys", log);
        LocalKeyController keys = LocalKeyController.use;
        Assert.False(keys.IsUsingKey("OLD-KEY-00001"));

        CAUserKey key = ExpiredUserKey("K-0002", 8);
        // The assertion follows without running a frame, so the key must be added as the
        // notification is posted.
        NotificationCenter.DefaultCenter().PostNotification(keys, "AddLocalKey", key);
        Assert.True(keys.IsUsingKey("K-0002"));
        Assert.Contains("Writing new authorization - AddLocalKey", log);
        NotificationCenter.DefaultCenter().PostNotification(keys, "RemoveLocalKey", key);
        Assert.False(keys.IsUsingKey("K-0002"));
        Assert.False(AuthorizeApplication.use.isAuthorizedForStandalone);
    }
}
