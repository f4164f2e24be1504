/*
 * Exercises the ads manager through its shared Instance: unpacking and reading the ad config, the
 * timing of full-screen insert and reward ads, the events they raise, the muting of game sound,
 * and placing and dragging the icon. Each test moves time with the fixture's Seconds and Until,
 * which step engine frames, and finds ad UI by its path under BelriniaAds/Canvas. The constructor
 * waits until reward ads are loaded and then closes every ad kind, so each test starts with
 * nothing on screen. Tests remove their event handlers before asserting, so a failed assert leaves
 * no handler on the shared manager.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameFixture;

[Collection("game")]
public class AdsTests
{
    private static BelriniaAdsMgr Ads => BelriniaAdsMgr.Instance;

    private static string Folder => Path.Combine(Application.persistentDataPath, "BelriniaAds");

    public AdsTests(GameFixture _fixture)
    {
        // Until fails the test if no reward item has loaded within its default 60 seconds of
        // frames.
        Until(() => Ads.rewardAdsItems.Count > 0);
        Ads.CloseIcon();
        Ads.CloseInsert();
        Ads.CloseReward();
    }

    private static bool Shown(string _path) => GameObject.Find("BelriniaAds/Canvas/" + _path) != null;

    /// <summary>What the action prints to the console.</summary>
    private static string Printed(Action _action)
    {
        var output = new StringWriter();
        TextWriter console = Console.Out;
        // Swaps the console writer so that anything written to Console.Out, such as the stub's
        // OpenURL line, is captured, and then puts the old writer back.
        Console.SetOut(output);
        _action();
        Console.SetOut(console);
        return output.ToString();
    }

    [Fact]
    public void FirstInitUnpacksTheZipAndReadsOtherAppsAds()
    {
        Assert.Equal("1.0", PlayerPrefs.GetString("BelriniaAdsUseVer"));
        Assert.True(File.Exists(Path.Combine(Folder, "cfg.xml")));
        // No list may hold an item with id "1", the id the later Init test passes in.
        Assert.DoesNotContain(Ads.iconAdsItems.Concat(Ads.insertAdsItems).Concat(Ads.rewardAdsItems), _item => _item.id == "1");
        // Expected in this order: one image and one video insert.
        Assert.Equal(new[] { "app2_insert.png", "app3_insert.mp4" }, Ads.insertAdsItems.Select(_item => Path.GetFileName(_item.sourceFilePath)));
        BelriniaAdsItem video = Ads.rewardAdsItems[0];
        Assert.Equal(BelriniaAdsItem.AdsContentType.video, video.type);
        Assert.Equal(6, video.canCloseTime);
        Assert.Equal("https://example.com/android/app2", video.jumpUrl);
        Assert.StartsWith("file://", video.sourceFilePath);
    }

    [Fact]
    public void LaterInitOfTheSameVersionReadsWithoutUnpacking()
    {
        // Deleting one reward medium before a second Init shows whether the zip is unpacked again:
        // the file stays missing only if it is not, and the item that needs it drops out, leaving
        // a single reward item.
        string media = Path.Combine(Folder, "app3_reward.png");
        File.Delete(media);
        var later = new BelriniaAdsMgr();
        later.Init("1");
        // Recreated as an empty file so the path exists again for the tests that follow.
        File.Create(media).Dispose();
        // The second manager builds its own UI object, and destroying it leaves GameObject.Find on
        // BelriniaAds paths with only the shared one.
        UnityEngine.Object.Destroy(Field<BelriniaAdsUI>(later, "belriniaAdsUI").gameObject);
        Assert.Single(later.rewardAdsItems);
        Assert.Equal(2, later.insertAdsItems.Count);
    }

    [Fact]
    public void InsertShowsOnTheNextFrameAndClosingItShowsTheBanner()
    {
        int closed = 0;
        EventHandler<EventArgs> onClosed = (_sender, _args) => closed++;
        Ads.OnInsertAdClosed += onClosed;
        Ads.ShowInsert();
        // ShowInsert does not build the ad at once; it appears only after frames have run.
        Assert.False(Shown("FullScreen"));
        Seconds(0.04f);
        Assert.True(Shown("FullScreen/Countdown"));
        Assert.False(Shown("FullScreen/Close"));
        // With 0.04 s already passed, the Close button must appear between about 0.04 and 2.14
        // seconds after the ad was shown.
        Seconds(2.1f);
        Assert.True(Shown("FullScreen/Close"));
        // Closing the reward ad while only an insert is up must leave the insert open.
        Ads.CloseReward();
        Assert.True(Shown("FullScreen"));
        string printed = Printed(Ads.CloseInsert);
        Ads.OnInsertAdClosed -= onClosed;
        Assert.False(Shown("FullScreen"));
        Assert.Equal(1, closed);
        // Closing the insert prints the banner line to the console.
        Assert.Contains("Ads: show banner", printed);
    }

    [Fact]
    public void RewardIsGivenWhenTheCountdownEnds()
    {
        int rewarded = 0, closed = 0;
        EventHandler<EventArgs> onRewarded = (_sender, _args) => rewarded++;
        EventHandler<EventArgs> onClosed = (_sender, _args) => closed++;
        Ads.OnAdRewarded += onRewarded;
        Ads.OnRewardAdClosed += onClosed;
        Ads.ShowReward();
        Seconds(1);
        Assert.Equal(0, rewarded);
        // One second in, the countdown text reads 6, the canCloseTime of the reward video checked
        // in the first test.
        Assert.Equal("6", GameObject.Find("BelriniaAds/Canvas/FullScreen/Countdown").GetComponent<Text>().text);
        // 6.2 seconds in all passes the end of the countdown, when the reward is given; closing
        // afterwards raises the closed event once.
        Seconds(5.2f);
        Ads.CloseReward();
        Ads.OnAdRewarded -= onRewarded;
        Ads.OnRewardAdClosed -= onClosed;
        Assert.Equal(1, rewarded);
        Assert.Equal(1, closed);
    }

    [Fact]
    public void VideoWithANegativeCloseDelayCanBeClosedOnlyWhenTheCountdownEnds()
    {
        var ui = Field<BelriniaAdsUI>(Ads, "belriniaAdsUI");
        string video = Ads.rewardAdsItems[0].sourceFilePath;
        // The second call, with -1, is played over the first; the Close button then stays hidden
        // until the 2-second countdown ends, between 1 and 2.1 seconds.
        ui.PlayFullScreenVideo(video, 2, 0);
        ui.PlayFullScreenVideo(video, 2, -1);
        Seconds(1);
        Assert.False(Shown("FullScreen/Close"));
        Seconds(1.1f);
        Assert.True(Shown("FullScreen/Close"));
        ui.FullScreenClose();
    }

    [Fact]
    public void GameSoundMutedByTwoFullScreenAdsGetsItsVolumeBack()
    {
        var sound = new GameObject("Sound").AddComponent<AudioSource>();
        sound.clip = Resources.Load<AudioClip>("GameAssets/Audio/themeA");
        sound.loop = true;
        sound.volume = 0.6f;
        sound.Play();
        Ads.ShowInsert();
        Seconds(0.04f);
        // An open full-screen ad mutes game sound to volume 0.
        Assert.Equal(0, sound.volume);
        Ads.ShowReward();
        Seconds(0.04f);
        // With two full-screen ads shown, closing the reward ad brings back 0.6, the volume from
        // before the first mute, not the 0 the second ad found.
        Ads.CloseReward();
        // Destroyed before the asserts, so a failure does not leave the sound playing into later
        // tests.
        UnityEngine.Object.Destroy(sound.gameObject);
        Assert.Equal(0.6f, sound.volume);
    }

    [Fact]
    public void IconIsPlacedByPositionInsideTheCanvas()
    {
        Ads.ShowIcon(BelriniaAdsIconPosition.TopRight);
        Seconds(0.04f);
        Transform icon = GameObject.Find("BelriniaAds/Canvas/Icon").transform;
        // If the canvas matches the 720 by 1280 screen, its half sizes are 360 and 640, so
        // TopRight at (260, 540) sits 100 units in from both edges.
        Assert.Equal(new Vector3(260, 540, 0), icon.localPosition);
        Ads.ShowIcon(BelriniaAdsIconPosition.Left);
        Seconds(0.04f);
        Assert.Equal(new Vector3(-260, 0, 0), icon.localPosition);
        Ads.CloseIcon();
        Assert.False(Shown("Icon"));
    }

    [Fact]
    public void DraggedIconMovesWithThePointerSlidesBackInsideAndStillOpensItsLink()
    {
        Ads.ShowIcon(BelriniaAdsIconPosition.TopRight);
        Seconds(0.04f);
        Transform icon = GameObject.Find("BelriniaAds/Canvas/Icon").transform;
        Program.Run("drag Icon 360 640 300 500");
        // The command's two points differ by (-60, -140), and the icon moves by the same amount,
        // from (260, 540) to (200, 400).
        Assert.Equal(new Vector3(200, 400, 0), icon.localPosition);
        // A drag of +640 in x pushes the icon past the right edge; three seconds later it has slid
        // back to x 260.
        Program.Run("drag Icon 360 640 1000 640");
        Assert.True(icon.localPosition.x > 800);
        Seconds(3);
        Assert.Equal(260, icon.localPosition.x, 0);
        // Dragging must not stop a click from opening the icon's link, which the OpenURL stub
        // prints.
        Assert.Contains("OpenURL https://example.com/android/app", Printed(() => Click("BelriniaAds/Canvas/Icon")));
    }

    [Fact]
    public void TestScreenListsEachPressAndAdEvent()
    {
        Program.CreateAdsTestScreen();
        Seconds(0.04f);
        foreach (string press in new[] { "ShowInsert", "CloseInsert", "ShowReward" }) Program.Run("button " + press);
        // Long enough for the reward countdown to end, so the reward event is logged before
        // CloseReward is pressed.
        Seconds(6.5f);
        Program.Run("button CloseReward");
        GameObject screen = GameObject.Find("BelriniaAdsTest");
        Assert.Equal("ShowInsert\nCloseInsert\nOnInsertAdClosed\nShowReward\nOnAdRewarde\nCloseReward\nOnRewardAdClosed\n",
                     screen.transform.Find("Text").GetComponent<Text>().text);
        UnityEngine.Object.Destroy(screen);
        // A short step lets the destroyed screen leave the scene before the next test.
        Seconds(0.02f);
    }
}
