/*
 * Runs the PrototypeScreenScene for set spans of 0.02 s frames and checks scrolling ground,
 * rolling obstacles, a circling bird, a moving bin, Granny's Animator flags and a particle stream
 * aimed by key and swipe. Positions are measured against values read after the constructor's first
 * frame.
 */
using UnityEngine;
using Xunit;

public class PrototypeTests : SceneTest
{
    public PrototypeTests() : base("PrototypeScreenScene")
    {
    }

    [Fact]
    public void SegmentsScrollWrapAndWakeTheirObstacles()
    {
        Assert.True(Get<Animator>("Granny").GetBool("isRunning"));
        float start = Find("Ground0").transform.position.x;
        Wait(1f);
        // 50 frames of 0.02 s at a speed of 4 units a second move the ground 4 units left.
        Assert.Equal(start - 4f, Find("Ground0").transform.position.x, 1);
        Wait(2.5f);
        Drag(0, 150);
        Assert.False(Get<Animator>("Granny").GetBool("isRunning"));
        Assert.True(Get<Animator>("Granny").GetBool("isJumping"));
        Wait(1.5f);
        Assert.True(Get<Animator>("Granny").GetBool("isRunning"));
        Assert.False(Get<Animator>("Granny").GetBool("isJumping"));
        Assert.False(Get<SpriteRenderer>("FootballPrefab").enabled);
        Wait(1.3f);
        // Since start was read, 50 + 125 + 5 for the drag + 75 + 65 = 320 frames have passed,
        // which is 6.4 s. At 4 units a second that is 25.6 units left, and one wrap has moved the
        // ground 80 units back to the right.
        Assert.Equal(start - 4f * 6.4f + 80f, Find("Ground0").transform.position.x, 1);
        Assert.True(Get<SpriteRenderer>("FootballPrefab").enabled);
        Assert.True(Get<Rigidbody2D>("FootballPrefab").velocity.x < 0);
    }

    [Fact]
    public void RollingObstaclesPastASegmentWidthHideStopAndGoBack()
    {
        foreach (string name in new[] { "FootballPrefab", "Skater" })
        {
            Get<SpriteRenderer>(name).enabled = true;
            Get<Rigidbody2D>(name).velocity = new Vector2(-3, 0);
            Find(name).transform.localPosition = new Vector3(-10.1f, -1f);
        }
        Wait(0.02f);
        // One frame after being placed beyond -10 local x, each obstacle is back at its own
        // resting point, with its sprite hidden and its roll stopped.
        Assert.Equal(new Vector3(5f, -1.25f), Find("FootballPrefab").transform.localPosition);
        Assert.Equal(new Vector3(4.5f, -1.5f), Find("Skater").transform.localPosition);
        foreach (string name in new[] { "FootballPrefab", "Skater" })
        {
            Assert.False(Get<SpriteRenderer>(name).enabled);
            Assert.Equal(0f, Get<Rigidbody2D>(name).velocity.x);
        }
    }

    [Fact]
    public void BirdCirclesItsPivot()
    {
        Wait(0.88f);
        // 44 frames here plus the constructor's frame make 0.9 s of play.
        Assert.Equal(3f, Find("Bird").transform.localPosition.x, 1);
        Assert.Equal(0f, Find("Bird").transform.localPosition.y, 1);
    }

    [Fact]
    public void BinMovesLeft()
    {
        float start = Find("Bin").transform.position.x;
        Wait(1f);
        Assert.Equal(start - 5f, Find("Bin").transform.position.x, 1);
    }

    [Fact]
    public void GrannyShootsJumpsAndDiesIntoAReloadedScene()
    {
        Input.KeyDown(KeyCode.F);
        Wait(0.1f);
        Assert.True(Get<ParticleSystem>("Particles").isPlaying);
        Input.KeyUp(KeyCode.F);
        Wait(0.02f);
        Assert.False(Get<ParticleSystem>("Particles").isPlaying);
        Drag(0, 150);
        // 900/110 is about 8.18, so the jump's rise must fall between 6 and that.
        Assert.InRange(Get<Rigidbody2D>("Granny").velocity.y, 6f, 900f / 110f);
        GameObject granny = Find("Granny");
        WaitUntil(() => !granny.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(0f, Get<PrototypeScreenController>("Platformer").speedMultiplier);
        Assert.True(Find("DeadGranny").activeSelf && Find("Kolyaska").activeSelf);
        Wait(1.02f);
        // The old Granny reads false once the scene is reloaded, while Find now returns the
        // reloaded one.
        Assert.False(granny);
        Assert.True(Get<SpriteRenderer>("Granny").enabled);
        Assert.Equal(4f, Get<PrototypeScreenController>("Platformer").speedMultiplier);
    }

    [Fact]
    public void LeftSwipeAimsTheParticlesAgainstTheDragWithin0To360()
    {
        Input.MouseDown(500, 500);
        Wait(0.04f);
        Input.MouseMove(350, 550);
        Wait(0.04f);
        Assert.True(Get<ParticleSystem>("Particles").isPlaying);
        // The drag is (-150, +50), so against it is (150, -50). Atan2 of -50 and 150 is -18.4
        // degrees, and 360 added gives 341.6.
        Assert.Equal(341.6f, Find("Particles").transform.localEulerAngles.z, 1);
        Input.MouseMove(350, 450);
        Wait(0.04f);
        Assert.Equal(18.4f, Find("Particles").transform.localEulerAngles.z, 1);
        Input.MouseUp();
        Wait(0.02f);
        Assert.False(Get<ParticleSystem>("Particles").isPlaying);
    }
}
