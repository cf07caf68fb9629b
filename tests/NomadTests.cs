/*
 * Plays the Nomad scene through SceneTest's mouse helpers and checks the Nomad object's
 * animationState integer, the vertical speed of its Rigidbody2D and the clip name on its
 * AudioSource. The states these tests expect are 0 after Reset, 1 when running, 2 in a jump and 3
 * after dying.
 */
using UnityEngine;
using Xunit;

public class NomadTests : SceneTest
{
    public NomadTests() : base("Nomad")
    {
    }

    float Rise() => Get<Rigidbody2D>("Nomad").velocity.y;

    [Fact]
    public void RunsJumpsLandsDiesAndResets()
    {
        Wait(0.5f);
        Click("Run");
        // A drag of zero pixels acts as a tap, and a tap gives no jump here.
        Drag(0, 0);
        Assert.Equal(1, AnimationState("Nomad"));
        Assert.Equal(0f, Rise());
        Drag(0, 150);
        Assert.Equal(2, AnimationState("Nomad"));
        Assert.Equal("jump", Get<AudioSource>("Nomad").clip.name);
        Assert.True(Rise() > 8f);
        Drag(150, 0);
        Drag(0, 150);
        Assert.True(Rise() < 8f);
        Wait(1.2f);
        Assert.Equal(1, AnimationState("Nomad"));
        Input.MouseDown(500, 500);
        Wait(0.04f);
        Input.MouseMove(350, 500);
        Wait(3f);
        Assert.Equal(3, AnimationState("Nomad"));
        Assert.Equal("die", Get<AudioSource>("Nomad").clip.name);
        Drag(0, 150);
        Assert.Equal(0f, Rise());
        Click("Reset");
        Assert.Equal(new Vector3(0, 1), Find("Nomad").transform.localPosition);
        Wait(0.02f);
        Assert.Equal(0, AnimationState("Nomad"));
    }

    [Fact]
    public void SwipesPastTheDeadzoneGoByTheLargerAxisAndDiagonalsCountAsVertical()
    {
        Wait(0.5f);
        Click("Run");
        // Inside the deadzone, then mostly sideways, then downward: none of these three starts a
        // jump.
        Drag(0, 90);
        Drag(120, 110);
        Drag(-30, -120);
        Assert.Equal(0f, Rise());
        Assert.Equal(1, AnimationState("Nomad"));
        Drag(100, 100);
        Assert.True(Rise() > 8f);
    }
}
