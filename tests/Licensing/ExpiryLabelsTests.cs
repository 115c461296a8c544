/*
 * Checks that a key's days-left label takes its text and colour from the key's register date and
 * day limit, for both key components. Each key is wired up in Label, and two frames run before the
 * labels are read.
 */
using System;
using UnityEngine;
using VELLANEX.Security;
using Xunit;

public class ExpiryLabelsTests : WebServiceTest
{
    void Label(string name, string component, int registeredDaysAgo, int limitedDays)
    {
        Run("new Keys/" + name, "add Keys/" + name + " UILabel", "add Keys/" + name + " " + component,
            "set Keys/" + name + " " + component + ".expirationDate #Keys/" + name + ":UILabel");
        CAUserKey key = new CAUserKey { RegisterDateTime = DateTime.Now.AddDays(-registeredDaysAgo).ToString(), LimitedDays = limitedDays };
        if (component == "Zenvilin") Get<Zenvilin>("Keys/" + name).myKey = key;
        else Get<ZenvilinTrial>("Keys/" + name).myKey = key;
    }

    [Fact]
    public void TheDaysLeftLabelsAreColouredByHowSoonTheKeyEnds()
    {
        if (Isolated()) return;
        StartPlayer();
        // Registered 40 days ago with 30 days gives expired and red. Registered 10 days ago with
        // 13 gives 3 days and yellow. Registered today with 30 gives 30 days and green.
        Label("Old", "Zenvilin", 40, 30);
        Label("Soon", "ZenvilinTrial", 10, 13);
        Label("Fresh", "Zenvilin", 0, 30);
        Run("frames 2");

        Assert.Equal("This key has expired", Get<UILabel>("Keys/Old").text);
        Assert.Equal(Color.red, Get<UILabel>("Keys/Old").color);
        Assert.Equal("This key expires in 3 days", Get<UILabel>("Keys/Soon").text);
        Assert.Equal(Color.yellow, Get<UILabel>("Keys/Soon").color);
        Assert.Equal("This key expires in 30 days", Get<UILabel>("Keys/Fresh").text);
        Assert.Equal(Color.green, Get<UILabel>("Keys/Fresh").color);
    }
}
