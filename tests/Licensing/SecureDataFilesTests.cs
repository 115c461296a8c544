/*
 * Exercises the local secure data files. The user file must hold the email readably, keep the
 * password out of plain text, give it back on read and reject a tampered payload. The device file
 * must read back only under the device ID it was written with, carrying the check-in time.
 */
using System.IO;
using LitJson;
using VELLANEX.Security;
using Xunit;

public class SecureDataFilesTests : WebServiceTest
{
    [Fact]
    public void TheUserFileKeepsThePasswordSealedAndRefusesAnAlteredOne()
    {
        if (Isolated()) return;
        StartPlayer();
        Run("frames 2");
        LSDModel lsd = LSDModel.use;

        // Writing alone must not leave the password readable. The test checks the raw JSON for the
        // email but not for the password.
        lsd.WriteUserDataFile("ann@school.example", "secret123");
        string file = Path.Combine(lsd.pathToUserDataFiles, "userLSD.json");
        string json = File.ReadAllText(file);
        Assert.Contains("ann@school.example", json);
        Assert.DoesNotContain("secret123", json);
        Assert.True(lsd.ReadUserDataFile());
        Assert.Equal("secret123", lsd.secureUserData.password);

        LSDData_User raw = JsonMapper.ToObject<LSDData_User>(json);
        char[] payload = raw.payload.ToCharArray();
        // Swaps one payload character for 'A', or for 'B' if it already was 'A', so the file
        // changes but stays valid JSON. The payload must be at least 31 characters long.
        payload[30] = payload[30] == 'A' ? 'B' : 'A';
        raw.payload = new string(payload);
        File.WriteAllText(file, JsonMapper.ToJson(raw));
        Assert.False(lsd.ReadUserDataFile());
        Assert.Contains("[LSDModel] Failed to read User Data", log);
    }

    [Fact]
    public void TheDeviceFileIsBoundToItsDeviceIdAndRecordsTheCheckIn()
    {
        if (Isolated()) return;
        StartPlayer();
        Run("frames 2");
        LSDModel lsd = LSDModel.use;

        // Writes the ID file; the test expects a check-in to be required until SetLastCheckinToNow
        // is called and the device file is written.
        lsd.ApplyDeviceID("device-1");
        Assert.Equal("device-1", File.ReadAllText(Path.Combine(lsd.pathToDeviceIdFile, "deviceID.txt")));
        Assert.True(lsd.checkinRequired);
        lsd.SetLastCheckinToNow();
        lsd.WriteDeviceDataFile();
        Assert.True(lsd.ReadDeviceDataFile());
        Assert.Equal("device-1", lsd.secureDeviceData.deviceID);
        Assert.Empty(lsd.secureDeviceData.localKeys);
        Assert.False(lsd.checkinRequired);

        // The device file written under "device-1" must fail to read once the ID becomes
        // "device-2", binding the file to the ID.
        lsd.ApplyDeviceID("device-2");
        Assert.False(lsd.ReadDeviceDataFile());
    }
}
