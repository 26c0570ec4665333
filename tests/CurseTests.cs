/*
 * Checks how the curse's curseBar value sets player speed and jump force and how it blends the
 * main music, the curse music and the overlay alpha. SetBar writes the slider and then calls
 * UpdateCurse directly, without stepping a frame.
 */
using Xunit;

public class CurseTests : SceneTest
{
    readonly Scenes.SampleScene scene;

    public CurseTests() { scene = Scenes.BuildSampleScene(); }

    void SetBar(float value)
    {
        scene.curse.curseBar.value = value;
        scene.curse.UpdateCurse();
    }

    void AssertBlend(float mainMusic, float curseMusic, float overlayAlpha)
    {
        Assert.Equal(mainMusic, scene.curse.mainCameraMusic.volume, 3);
        Assert.Equal(curseMusic, scene.curse.curseMusic.volume, 3);
        Assert.Equal(overlayAlpha, scene.curse.screenOverlay.color.a, 3);
    }

    [Fact]
    public void TheBarSetsPlayerStatsAndBlendsInTheCurse()
    {
        // One frame applies the starting bar, which gives the stats of level 2 below and no curse
        // blend.
        Run(0.05f);
        Assert.Equal(6f, scene.player.speed);
        Assert.Equal(25f, scene.player.jumpForce);
        AssertBlend(1f, 0f, 0f);

        // A bar of 3.75 is 1.25 above the blend threshold of 2.5. Curse music is 0.4 × 1.25 = 0.5,
        // the overlay alpha is 0.2 × 1.25 = 0.25, and the main music is silenced.
        SetBar(3.75f);
        Assert.Equal(4f, scene.player.speed);
        Assert.Equal(20f, scene.player.jumpForce);
        AssertBlend(0f, 0.5f, 0.25f);
    }

    [Fact]
    public void LevelsFloorTheBarAndLevelFourKeepsTheJumpForce()
    {
        float[] speeds = { 10f, 8f, 6f, 4f };
        float[] jumpForces = { 35f, 30f, 25f, 20f };
        for (int level = 0; level < 4; level++)
        {
            // Each level is the floor of the bar, so level + 0.4 falls inside it.
            SetBar(level + 0.4f);
            Assert.Equal(speeds[level], scene.player.speed);
            Assert.Equal(jumpForces[level], scene.player.jumpForce);
        }
        // Level 4 sets speed 3 and leaves the jump force as last set. That is 20 here, and 35
        // after the bar drops to 0.
        SetBar(4.9f);
        Assert.Equal(3f, scene.player.speed);
        Assert.Equal(20f, scene.player.jumpForce);
        SetBar(0f);
        SetBar(4f);
        Assert.Equal(35f, scene.player.jumpForce);

        // 2.5 gives no blend. At 2.6 the blend applies: 0.4 × 0.1 = 0.04 for the curse music and
        // 0.2 × 0.1 = 0.02 for the overlay.
        SetBar(2.5f);
        AssertBlend(1f, 0f, 0f);
        SetBar(2.6f);
        AssertBlend(0f, 0.04f, 0.02f);
    }
}
