using System.IO;
using Xunit;

public class SaveFileTests
{
    [Fact]
    public void SaveFileWrittenWithBinaryFormatterReadsBackOnTheNextStart()
    {
        var play = new Play();
        play.Do("frames 60");
        RG.data.css.coins = 37;
        RG.data.Save("test");
        Assert.True(File.Exists(play.folder + "savedData"));

        new Play(folder: play.folder).Do("frames 60");
        Assert.Equal(37, RG.data.css.coins);
    }
}
