/*
 * Drives the Tunnel scene through its buttons, taps, swipes and touches, and checks the runner it
 * builds: fifteen segment clones 10 units apart, the countdown, scrolling and recycling, scoring
 * and the saved best score, pausing, game over, obstacles, pickups, cloud layers and volume
 * sliders. Helpers read state by name through SceneTest, with TunnelBehaviour's segment list and
 * the score text as the main probes. Dodge and DodgeAll run as per-frame callbacks so long runs
 * survive. Tests that want Granny to die leave the deadly obstacle out.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TunnelTests : SceneTest
{
    /// <summary>
    /// The fifteen segment prefabs in the order the track is expected to hold their clones, left to
    /// right.
    /// </summary>
    static readonly string[] Track = { "SegmentPark", "SegmentPark", "SegmentParkBin", "SegmentParkTown", "SegmentTown",
        "SegmentTownBin", "SegmentTownBasketball", "SegmentCity", "SegmentCityBin", "SegmentCitySkater", "SegmentTownBin",
        "SegmentTownBasketball", "SegmentTownBin", "SegmentTownPark", "SegmentParkSkater" };

    /// <summary>
    /// UIMenu children that are on in the main menu and nowhere else, as AssertShown checks it.
    /// </summary>
    static readonly string[] Menu = { "ButtonStartGame", "BlurBackground", "ButtonSoundMenu" };

    /// <summary>
    /// UIMenu children that are on during the countdown and in play.
    /// </summary>
    static readonly string[] Playing = { "ButtonPause", "TextPlayerScore" };

    public TunnelTests() : base("Tunnel")
    {
    }

    static TunnelBehaviour Tunnel => Get<TunnelBehaviour>("Tunnel");

    static List<GameObject> Segments => Tunnel.segments;

    /// <summary>
    /// Parses the score label, so any text that is not an integer makes the test throw.
    /// </summary>
    static int Score => int.Parse(Get<Text>("TextPlayerScore").text);

    static Rigidbody2D Granny => Get<Rigidbody2D>("Granny");

    /// <summary>
    /// Clicking starts the countdown, and 5.02 s is 251 frames, after which the tests expect Granny
    /// to be running.
    /// </summary>
    static void StartPlay()
    {
        Click("ButtonStartGame");
        Wait(5.02f);
    }

    /// <summary>Jumps the named obstacles as they come near, as a player would.</summary>
    static void Dodge(params string[] obstacles)
    {
        // Granny's Rigidbody2D position is compared with each active obstacle's world x. One 0.8
        // to 3 units ahead triggers a press and release with no frame between them, which counts
        // as a tap.
        float x = Granny.position.x;
        if (Engine.sceneObjects.Any(o => o.activeInHierarchy && obstacles.Contains(o.name) && o.transform.position.x - x is > 0.8f and < 3f))
        {
            Input.MouseDown(500, 500);
            Input.MouseUp();
        }
    }

    static void DodgeAll() => Dodge("Bin", "Basketball", "Skater");

    /// <summary>Which of the menu's twelve children are shown: exactly these.</summary>
    static void AssertShown(params string[] shown)
    {
        // GetChild for indices 0 to 11 throws if UIMenu has fewer than twelve children. Each
        // child's activeSelf must match whether it is listed, and the failing child's name becomes
        // the message.
        foreach (Transform child in Enumerable.Range(0, 12).Select(Find("UIMenu").transform.GetChild))
        {
            Assert.True(shown.Contains(child.name) == child.gameObject.activeSelf, child.name);
        }
    }

    static void AssertTrack()
    {
        Assert.Equal(Track.Select(n => n + "(Clone)"), Segments.Select(s => s.name));
        for (int j = 0; j < 15; j++)
        {
            // Segment j sits at x = 10j and y = -2, so the last, j = 14, is at 140.
            Assert.Equal(new Vector3(10 * j, -2), Segments[j].transform.localPosition);
        }
    }

    [Fact]
    public void StartLaysTheTrackAndMenuGameRebuildsIt()
    {
        AssertTrack();
        Assert.Equal("Highscore: 0", Get<Text>("TextPlayerBestScore").text);
        AssertShown(Menu);
        StartPlay();
        Wait(1f);
        Click("ButtonPause");
        Click("PauseGame");
        Wait(0.02f);
        AssertShown(Menu);
        AssertTrack();
        // The rebuilt track must leave Tunnel with exactly 16 children, and the pause set before
        // the click must have given timeScale back as 1.
        Assert.Equal(16, Find("Tunnel").transform.childCount);
        Assert.Equal(0, AnimationState("Granny"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void CountdownShowsEachStageThenGrannyRuns()
    {
        Click("ButtonStartGame");
        AssertShown(Playing);
        // 0.9 s after the click, no countdown stage is showing yet.
        Wait(0.9f);
        string[] stages = { "TextStartThree", "TextStartTwo", "TextStartOne", "TextStartGo" };
        Assert.DoesNotContain(stages, Active);
        // A tap in this gap shows the instructions and must not make Granny jump.
        Input.MouseDown(500, 500);
        Input.MouseUp();
        Wait(0.2f);
        Assert.True(Active("ImageInstructions"));
        Assert.Equal(0f, Granny.velocity.y);
        foreach (string stage in stages)
        {
            // Each stage is the only one active for its own second, while Granny is still idle at
            // state 0.
            Assert.Equal(new[] { stage }, stages.Where(Active));
            Assert.Equal(0, AnimationState("Granny"));
            Wait(1f);
        }
        Assert.DoesNotContain(stages.Append("ImageInstructions"), Active);
        Assert.Equal(1, AnimationState("Granny"));
    }

    [Fact]
    public void PlayScrollsSpeedsUpScoresAndRecyclesSegments()
    {
        StartPlay();
        float x = Segments[0].transform.localPosition.x;
        Wait(1f, DodgeAll);
        // A 1 s travel of 5 to 5.3 units, with segmentSpeed at 5.2 by its end, shows the speed
        // climbing during play.
        Assert.InRange(x - Segments[0].transform.localPosition.x, 5f, 5.3f);
        Assert.Equal(5.2f, Tunnel.segmentSpeed, 2);
        GameObject pickup = Segments[0].transform.Find("Collectables").GetChild(0).gameObject;
        // The pickup is hidden by hand so the test can see the recycle switch it back on.
        pickup.SetActive(false);
        // Segment 0 scrolls off the left and is moved to the far end. The first frame it reads
        // above 0 must find it near 130.
        WaitUntil(() => Segments[0].transform.localPosition.x > 0, DodgeAll);
        Assert.InRange(Segments[0].transform.localPosition.x, 129.5f, 130f);
        Assert.True(pickup.activeSelf);
        Assert.InRange(Score, 4, 10);
    }

    [Fact]
    public void ScorePulsesAtEachPointAndTheSplashFlashesEvery100()
    {
        StartPlay();
        WaitUntil(() => Score >= 2, DodgeAll);
        Wait(0.02f);
        Assert.True(Find("TextPlayerScore").transform.localScale.x > 1f);
        // The pulse must settle back to a scale of exactly 1 before the splash check.
        WaitUntil(() => Find("TextPlayerScore").transform.localScale.x == 1f, DodgeAll);
        Assert.Equal(0f, Get<Image>("ImagePlayerScoreSplash").color.a);
        // Passing a 100-point mark flashes the splash to alpha 0.8 on the next frame.
        Tunnel.AddExtraPoints(100f);
        Wait(0.02f);
        Assert.Equal(0.8f, Get<Image>("ImagePlayerScoreSplash").color.a);
        Wait(0.2f);
        // 0.8 falls to 0.3 in 10 frames, 2.5 a second. Another 10 frames at that rate would pass
        // zero, yet the alpha is expected to rest at exactly 0.
        Assert.Equal(0.3f, Get<Image>("ImagePlayerScoreSplash").color.a, 2);
        Wait(0.2f);
        Assert.Equal(0f, Get<Image>("ImagePlayerScoreSplash").color.a);
    }

    [Fact]
    public void BestScoreIsSavedOnlyWhenBeatenAndReadBackAfterARestart()
    {
        PlayerPrefs.SetInt("BestScore", 3);
        StartPlay();
        // Matching the stored best of 3 leaves it as it is. Only beating it, at 4, writes the new
        // value.
        WaitUntil(() => Score == 3, DodgeAll);
        Assert.Equal(3, PlayerPrefs.GetInt("BestScore", 0));
        WaitUntil(() => Score == 4, DodgeAll);
        Assert.Equal(4, PlayerPrefs.GetInt("BestScore", 0));
        // The scene is built again without the constructor, and its best-score label must show the
        // saved 4.
        Engine.Reset();
        Scenes.All["Tunnel"]();
        Wait(0.02f);
        Assert.Equal("Highscore: 4", Get<Text>("TextPlayerBestScore").text);
    }

    [Fact]
    public void PauseStopsTimeAndResumesPlay()
    {
        StartPlay();
        Click("ButtonPause");
        Assert.Equal(0f, Time.timeScale);
        AssertShown("ButtonPause", "ButtonMusic", "ButtonSFX", "ButtonSoundMenu", "BlurBackground", "PauseGame");
        float x = Segments[0].transform.localPosition.x;
        Wait(1f);
        // With timeScale at 0, a whole second of frames leaves the segments exactly where they
        // were.
        Assert.Equal(x, Segments[0].transform.localPosition.x);
        Click("ButtonPause");
        AssertShown(Playing);
        Wait(0.1f);
        Assert.True(Segments[0].transform.localPosition.x < x);
    }

    [Fact]
    public void PauseHoldsTheCountdown()
    {
        Click("ButtonStartGame");
        // 2.1 s in, the countdown stands in its Two stage. Three paused seconds must keep it
        // there, and one second after resuming it shows One.
        Wait(2.1f);
        Click("ButtonPause");
        Wait(3f);
        Assert.True(Active("TextStartTwo"));
        Click("ButtonPause");
        Wait(1f);
        Assert.True(Active("TextStartOne"));
    }

    [Fact]
    public void PauseFromTheMenuOnlyTogglesThePanel()
    {
        // Called from the menu, PauseGame flips only the panel. Time keeps its scale, and the
        // track stays at its laid-out positions.
        Tunnel.PauseGame();
        Assert.True(Active("PauseGame"));
        Assert.Equal(1f, Time.timeScale);
        Tunnel.PauseGame();
        Assert.False(Active("PauseGame"));
        Assert.Equal(1f, Time.timeScale);
        Wait(1f);
        AssertTrack();
    }

    [Fact]
    public void GameOverShowsItsPanelAndGoesBackToTheMenu()
    {
        StartPlay();
        Find("ImageSlidersMenu").SetActive(true);
        // With no dodging, a collision must end play. The menu then shows only the score and the
        // GameOver panel, with the death state 3 and the die clip.
        WaitUntil(() => Active("GameOver"));
        AssertShown("TextPlayerScore", "GameOver");
        Assert.Equal(3, AnimationState("Granny"));
        Assert.Equal("die", Get<AudioSource>("Granny").clip.name);
        Click("GameOver");
        AssertShown(Menu);
    }

    [Fact]
    public void GrannyJumpsOnceByTapOrUpwardSwipeRunsAgainOnAPlatformAndDiesHoldingASwipe()
    {
        StartPlay();
        // Left, right and down swipes must not jump.
        Drag(-150, 0);
        Drag(150, 0);
        Drag(0, -150);
        Assert.Equal(0f, Granny.velocity.y);
        Assert.Equal(1, AnimationState("Granny"));
        // A press held for one frame and then released is a tap, and it jumps with a rise of 9 to
        // 10 and the jump clip.
        Input.MouseDown(500, 500);
        Wait(0.02f);
        Input.MouseUp();
        Wait(0.02f);
        Assert.Equal(2, AnimationState("Granny"));
        Assert.True(Get<AudioSource>("Granny").isPlaying);
        Assert.Equal("jump", Get<AudioSource>("Granny").clip.name);
        float rise = Granny.velocity.y;
        Assert.InRange(rise, 9f, 10f);
        // A touch tap while she is airborne must not add a second jump, so the vertical speed only
        // falls below the first rise.
        Input.TouchDown(500, 500);
        Wait(0.02f);
        Input.TouchUp();
        Wait(0.02f);
        Assert.True(Granny.velocity.y < rise);
        Drag(150, 0);
        Drag(0, 150);
        Assert.True(Granny.velocity.y < rise);
        // Landing back to state 1 on a platform zeroes the vertical speed and allows a new jump by
        // touch, then one by upward swipe.
        WaitUntil(() => AnimationState("Granny") == 1);
        Assert.Equal(0f, Granny.velocity.y);
        Input.TouchDown(500, 500);
        Wait(0.02f);
        Input.TouchUp();
        Wait(0.02f);
        Assert.InRange(Granny.velocity.y, 9f, 10f);
        WaitUntil(() => AnimationState("Granny") == 1);
        Drag(0, 150);
        Assert.InRange(Granny.velocity.y, 8f, 10f);
        WaitUntil(() => AnimationState("Granny") == 1);
        // A left swipe held without release is expected to kill her.
        Input.MouseDown(500, 500);
        Wait(0.04f);
        Input.MouseMove(350, 500);
        WaitUntil(() => Get<GrannyBehaviour>("Granny").IsGrannyDead);
    }

    [Fact]
    public void BasketballAndSkaterKillHerToo()
    {
        foreach (string killer in new[] { "Basketball", "Skater" })
        {
            Click("ButtonStartGame");
            Wait(5.02f);
            // Every obstacle but the one under test is dodged, so that one must be within 1 unit
            // of Granny when GameOver appears. A tap after death must give no rise.
            WaitUntil(() => Active("GameOver"), () => Dodge(new[] { "Bin", "Basketball", "Skater" }.Where(n => n != killer).ToArray()));
            float x = Granny.position.x;
            Assert.Contains(Engine.sceneObjects, o => o.name == killer && Mathf.Abs(o.transform.position.x - x) < 1f);
            Input.MouseDown(500, 500);
            Input.MouseUp();
            Wait(0.02f);
            Assert.Equal(0f, Granny.velocity.y);
            // Clicking GameOver goes back to the menu, so the next round can start again with
            // ButtonStartGame.
            Click("GameOver");
        }
    }

    [Fact]
    public void CollectablesRockBobAndGiveTwoPointsWithASound()
    {
        // Segment 1's first pickup moves and turns even before play starts.
        GameObject pickup = Segments[1].transform.Find("Collectables").GetChild(0).gameObject;
        Vector3 position = pickup.transform.localPosition;
        float angle = pickup.transform.localEulerAngles.z;
        Wait(0.3f);
        Assert.NotEqual(position, pickup.transform.localPosition);
        Assert.NotEqual(angle, pickup.transform.localEulerAngles.z);
        StartPlay();
        // After StartPlay the pickup is read again from Segments[1]. The score of 3 includes the
        // two points its collection gives, together with the sound on the Tunnel source.
        pickup = Segments[1].transform.Find("Collectables").GetChild(0).gameObject;
        WaitUntil(() => !pickup.activeSelf);
        Wait(0.02f);
        Assert.True(Get<AudioSource>("Tunnel").isPlaying);
        Assert.Equal(3, Score);
    }

    [Fact]
    public void CloudLayersDriftAtTheirSpeedsAndWrap()
    {
        var clouds = Get<DynamicBGDBehaviour>("Background");
        GameObject[] first = { clouds.frontNearClouds[0], clouds.frontMidClouds[0], clouds.frontFarClouds[0], clouds.behindClouds[0] };
        float[] before = first.Select(c => c.transform.localPosition.x).ToArray();
        Wait(1f);
        float[] drift = first.Select((c, i) => c.transform.localPosition.x - before[i]).ToArray();
        // In one second the four layers move -1, -0.5, -0.25 and +0.125 units, rounded to three
        // decimals.
        Assert.Equal(new[] { -1f, -0.5f, -0.25f, 0.125f }, drift.Select(d => (float)System.Math.Round(d, 3)));
        first[0].transform.localPosition = new Vector3(-20.01f, 0);
        first[3].transform.localPosition = new Vector3(20.01f, 0);
        Wait(0.02f);
        // The near layer moves from -20.01 to -20.03 in one frame and then wraps by 40 to 19.97.
        // The behind layer moves from 20.01 to about 20.0125 and wraps by -40 to about -19.99.
        Assert.Equal(19.97f, first[0].transform.localPosition.x, 2);
        Assert.Equal(-19.99f, first[3].transform.localPosition.x, 2);
    }

    [Fact]
    public void StartButtonWobblesBackAndForth()
    {
        Transform button = Find("ButtonStartGame").transform;
        var scales = new List<float>();
        var angles = new List<float>();
        // Scale and angle are sampled before each of the 125 frames. Each list must rise at some
        // step and fall at another.
        Wait(2.5f, () =>
        {
            scales.Add(button.localScale.x);
            angles.Add(button.localEulerAngles.z);
        });
        foreach (List<float> values in new[] { scales, angles })
        {
            Assert.Contains(Enumerable.Range(1, values.Count - 1), i => values[i] > values[i - 1]);
            Assert.Contains(Enumerable.Range(1, values.Count - 1), i => values[i] < values[i - 1]);
        }
    }

    [Fact]
    public void SlidersStartAtTheirSourceAndSetEveryListedVolume()
    {
        StartPlay();
        Click("ButtonPause");
        Click("ButtonMusic");
        Click("ButtonSFX");
        Wait(0.02f);
        // Opening the menus must set the sliders from the current volumes: music 0.8, effects 1.
        Assert.Equal(0.8f, Get<Slider>("SliderMusicVolume").value);
        Assert.Equal(1f, Get<Slider>("SliderSFX").value);
        Get<Slider>("SliderMusicVolume").value = 0.3f;
        // The effects slider sets both the Tunnel and the Granny sources.
        Get<Slider>("SliderSFX").value = 0.5f;
        Assert.Equal(0.3f, Get<AudioSource>("Music").volume);
        Assert.Equal(0.5f, Get<AudioSource>("Tunnel").volume);
        Assert.Equal(0.5f, Get<AudioSource>("Granny").volume);
        Click("ButtonMusic");
        Assert.False(Active("SliderMusicVolume"));
    }

    [Fact]
    public void ObstaclesRollWhileSheTouchesTheirSegmentAndReturnAfterTheDelay()
    {
        StartPlay();
        var granny = Get<CapsuleCollider2D>("Granny");
        // Each entry holds a segment index, an obstacle's name, its roll speed in units a second
        // and its resting local position.
        var obstacles = new[] { (Segments[6], "Basketball", 4f, new Vector3(6, -2)), (Segments[9], "Skater", 6f, new Vector3(5, -2.2f)) };
        var touching = obstacles.Select(_ => new List<bool>()).ToArray();
        var positions = obstacles.Select(_ => new List<Vector3>()).ToArray();
        // The samples are taken before each of the 950 frames, so sample i shows the state after i
        // frames.
        Wait(19f, () =>
        {
            DodgeAll();
            for (int k = 0; k < obstacles.Length; k++)
            {
                touching[k].Add(obstacles[k].Item1.GetComponent<BoxCollider2D>().IsTouching(granny));
                positions[k].Add(obstacles[k].Item1.transform.Find(obstacles[k].Item2).localPosition);
            }
        });
        for (int k = 0; k < obstacles.Length; k++)
        {
            var (_, _, speed, start) = obstacles[k];
            List<Vector3> at = positions[k];
            int first = touching[k].IndexOf(true), last = touching[k].LastIndexOf(true);
            // The first touch must leave a frame before it and at least 160 samples after it.
            Assert.InRange(first, 1, at.Count - 161);
            Assert.Equal(start, at[first - 1]);
            for (int i = first + 1; i <= last; i++)
            {
                // While she touches the segment, x drops by speed × 0.02 each frame, for example
                // 0.08 for the Basketball at 4.
                Assert.Equal(at[i - 1].x - speed * 0.02f, at[i].x, 3);
            }
            // The obstacle stays where it stopped for 140 frames (2.8 s) after her last touch. By
            // 160 frames (3.2 s) it is back at rest.
            Assert.Equal(at[last], at[last + 140]);
            Assert.Equal(start, at[last + 160]);
        }
    }
}
