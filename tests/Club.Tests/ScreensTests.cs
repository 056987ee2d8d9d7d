using TMPro;
using UnityEngine;
using Xunit;
using A = MemberAttributes.Attribute;

/// <summary>The landing and end pages, the night clock and the happiness tick.</summary>
public class ScreensTests : ClubTest
{
    private TextMeshProUGUI happiness, time, money, endHappiness, endMoney;
    private GameObject end;

    private void App(DjBox dj, Transform crowd)
    {
        end = new GameObject("end");
        // The end page starts hidden; the clock test checks when it appears.
        end.SetActive(false);
        TextMeshProUGUI Text() => New<TextMeshProUGUI>();
        Set(New<AppManager>(), "crowdHolder", crowd, "djBox", dj, "happinessText", happiness = Text(), "timeText", time = Text(),
            "moneyText", money = Text(), "happinessText1", endHappiness = Text(), "moneyText2", endMoney = Text(), "end", end);
    }

    [Fact]
    public void LandingPage_StartLoadsTheClub_CreditsToggleOnAndOff()
    {
        var page = New<LandingPageManager>();
        page.credits = new GameObject("credits");
        page.credits.SetActive(false);
        GameObject club = null;
        StandIn.RegisterScene("CrowdImplementation", () => club = new GameObject("club"));
        Run(1);
        page.ToggleCredits();
        Assert.True(page.credits.activeSelf);
        page.ToggleCredits();
        Assert.False(page.credits.activeSelf);
        page.StartGame();
        Run(1);
        Assert.True(club != null);
        // Starting the game loads the club scene and destroys the landing page after one step.
        Assert.True(page == null);
    }

    [Fact]
    public void EndPage_StartLoadsTheStartSceneInPlaceOfTheEnd()
    {
        var page = New<EndingPageManager>();
        GameObject landing = null;
        StandIn.RegisterScene("startScene", () => landing = new GameObject("landing"));
        page.StartGame();
        Run(1);
        Assert.True(landing != null && page == null);
    }

    [Fact]
    public void NightClock_CountsDownFrom4Minutes_AndShowsTheTotalsOnceAtZero()
    {
        App(Dj(), new GameObject("crowd").transform);
        Run(1, 0);
        Assert.Equal("04:00", time.text);
        Run(1, 61);
        // 61 seconds off the four-minute clock leave 179 seconds, shown as 02:59.
        Assert.Equal("02:59", time.text);
        AppManager.money = 130;
        Run(1, 178.5f);
        // Half a second is still left here but shows as 00:00; the end page opens only when the
        // last half second runs out.
        Assert.Equal("00:00", time.text);
        Assert.False(end.activeSelf);
        Run(1, 0.5f);
        Assert.True(end.activeSelf);
        // The crowd is empty, so the end happiness total is 0, and the money set earlier shows as
        // it is.
        Assert.Equal(("0", "130"), (endHappiness.text, endMoney.text));
        end.SetActive(false);
        Run(5);
        // Hiding the end page and running on does not open it again.
        Assert.False(end.activeSelf);
    }

    [Theory]
    [InlineData(true, 0, 1)]   // a repaired track adds 1
    [InlineData(false, 3, -2)] // a broken one takes 1, and 3 pukes ceil(0.6) = 1
    [InlineData(true, 6, -1)]  // 6 pukes take ceil(1.2) = 2
    public void HappinessTick_MovesEveryGuestByTrackAndPuke_HudShowsSumAndMoney(bool repaired, int pukes, int change)
    {
        var crowd = new GameObject("crowd").transform;
        App(repaired ? Dj() : Dj((BeatType.Green, true)), crowd);
        var guests = new[] { Guest(parent: crowd), Guest(parent: crowd) };
        SetAttr(guests[0], A.Happiness, 40);
        SetAttr(guests[1], A.Happiness, 60);
        AppManager.pukes = pukes;
        AppManager.money = 120;
        Run(1, 0);
        // Only the second step moves time forward one second, giving exactly one tick.
        Run(1, 1);
        Assert.Equal((40 + change, 60 + change), (Attr(guests[0], A.Happiness), Attr(guests[1], A.Happiness)));
        // The HUD shows the sum of both guests' happiness, for example 40 + 60 + 2 × 1 = 102 when
        // a repaired track adds 1.
        Assert.Equal(((100 + 2 * change).ToString(), "120"), (happiness.text, money.text));
    }
}
