using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The stand-in engine is one shared static scene: tests take turns on it.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on an empty scene, at time 0, with a repeatable Random.</summary>
public abstract class SceneTest
{
    protected const float Frame = 0.05f;

    protected SceneTest()
    {
        Engine.ResetScene();
        Random.InitState(1);
    }

    protected static void Run(float seconds)
    {
        for (int i = 0; i < (int)(seconds / Frame + 0.5f); i++) Engine.RunFrame(Frame);
    }

    /// <summary>From just before the fade starts: the image darkens first, and only then the scene changes.</summary>
    protected static void AssertFadesTo(SceneFader fader, string sceneName)
    {
        Assert.Equal(0f, fader.fadeImage.color.a);
        Run(0.5f);
        Assert.InRange(fader.fadeImage.color.a, 0.1f, 0.9f);
        Assert.NotEqual(sceneName, SceneManager.GetActiveScene().name);
        Run(0.7f);
        Assert.Equal(sceneName, SceneManager.GetActiveScene().name);
    }
}
