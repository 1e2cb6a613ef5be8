// The ending's credits: the last segment of the ending copies this source text into the text it scrolls up the screen.
public static partial class SceneBuilder
{
    static void BuildEnding(GameManager gm)
    {
        gm.cutSceneManager.customTexts[0].text = "Moldwasher\n\nThank you for playing!";
    }
}
