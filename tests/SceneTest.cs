using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds a scene of example/ as the host does and plays it frame by frame.</summary>
public abstract class SceneTest
{
    protected SceneTest(string scene)
    {
        Console.SetError(TextWriter.Null);
        Engine.Reset();
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
        Scenes.Register();
        Scenes.All[scene]();
        Wait(0.02f);
    }

    protected static void Wait(float seconds, Action eachFrame = null)
    {
        for (int frames = (int)Math.Round(seconds / 0.02f); frames > 0; frames--)
        {
            eachFrame?.Invoke();
            Engine.Frame(0.02f);
        }
    }

    /// <summary>Plays on until done holds, 20 s at the most.</summary>
    protected static void WaitUntil(Func<bool> done, Action eachFrame = null)
    {
        for (int frames = 0; frames < 1000 && !done(); frames++)
        {
            eachFrame?.Invoke();
            Engine.Frame(0.02f);
        }
        Assert.True(done());
    }

    /// <summary>The first object of that name, active or not.</summary>
    protected static GameObject Find(string name) => Engine.sceneObjects.First(o => o.name == name);

    protected static T Get<T>(string name) => Find(name).GetComponent<T>();

    protected static bool Active(string name) => Find(name).activeInHierarchy;

    protected static void Click(string name) => Assert.True(Scenes.Click(name), name);

    protected static int AnimationState(string name) => Get<Animator>(name).GetInteger(Animator.StringToHash("animationState"));

    /// <summary>A mouse press, a drag of (dx, dy) pixels and a release.</summary>
    protected static void Drag(float dx, float dy)
    {
        Input.MouseDown(500, 500);
        Wait(0.04f);
        Input.MouseMove(500 + dx, 500 + dy);
        Wait(0.04f);
        Input.MouseUp();
        Wait(0.02f);
    }
}
