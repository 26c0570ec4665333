/*
 * Checks the intro dialogue. Its & markers are removed, its text is revealed by raising
 * maxVisibleCharacters, and the characters between markers shake once they are typed.
 */
using TMPro;
using Xunit;

public class DialogueTests : SceneTest
{
    [Fact]
    public void TypesTheLocalizedLineThenFadesToTheSampleSceneAfterThirteenSeconds()
    {
        Dialogue dialogue = Scenes.BuildIntro("Hello &world&");
        TextMeshProUGUI text = dialogue.textComponent;
        Run(0.3f);
        Assert.Equal("Hello world", text.text);
        // 5 characters are shown at 0.3 s, and all 11 by 1.3 s.
        Assert.Equal(5, text.maxVisibleCharacters);
        Run(1f);
        Assert.Equal(11, text.maxVisibleCharacters);

        // 0.3 + 1 + 11.7 = 13 s, and the fade to SampleScene follows.
        Run(11.7f);
        AssertFadesTo(dialogue.fader, "SampleScene");
    }

    [Fact]
    public void MarkersAreStrippedAndShakeOnlyTheirTypedCharacters()
    {
        TextMeshProUGUI text = Scenes.BuildIntro("a &bc& d&e&").textComponent;
        Run(0.25f);
        Assert.Equal("a bc de", text.text);
        // In "a bc de" the marked characters are at indices 2, 3 and 6. Only 2 is typed at 0.25 s,
        // and all three are typed by 0.75 s.
        Assert.Equal(new[] { 2 }, Scenes.ShakingCharacters(text));
        Run(0.5f);
        Assert.Equal(new[] { 2, 3, 6 }, Scenes.ShakingCharacters(text));
    }
}
