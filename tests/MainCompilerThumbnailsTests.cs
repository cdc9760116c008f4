/*
 * Checks the thumbnail tool. Each config.txt below the folder that has no thumbnails block gets
 * one describing a 240 by 180 thumbnail.jpg. That image is copied from a jpg in the same folder,
 * or else written as a placeholder image. A locked config and Stop are covered too.
 */
using System.IO;
using StbImageSharp;
using Xunit;

public class MainCompilerThumbnailsTests : Scene
{
    [Fact]
    public void AddsTheMissingThumbnailsBlockAndMakesThumbnailJpgFromAJpgOrThePlaceholder()
    {
        string config = Write("a/config.txt", "kuid <kuid:1:2>\n");
        // This config already has a thumbnails block and is left unchanged.
        string tagged = Write("a/b/config.txt", "kuid <kuid:1:3>\nthumbnails\n{\n}\n");
        Write("a/b/shot.jpg", "shot");

        Run<MainCompilerThumbnails>("m_debug=false", "m_directory=" + D);

        // The block is appended after the config's own lines, followed by a blank line.
        Assert.EndsWith("\nthumbnails\n{\n\t0\n\t{\n\t\twidth\t\t\t\t\t240\n\t\theight\t\t\t\t\t180\n\t\timage\t\t\t\t\t\"thumbnail.jpg\"\n\t}\n}\n\n", File.ReadAllText(config));
        Assert.Equal("kuid <kuid:1:3>\nthumbnails\n{\n}\n", File.ReadAllText(tagged));
        // shot.jpg's bytes are copied unchanged as thumbnail.jpg.
        Assert.Equal("shot", File.ReadAllText(Path.Combine(D, "a", "b", "thumbnail.jpg")));
        // With no jpg beside it, the generated placeholder is decoded to check its size.
        ImageResult image = ImageResult.FromMemory(File.ReadAllBytes(Path.Combine(D, "a", "thumbnail.jpg")));
        Assert.Equal(240, image.Width);
        Assert.Equal(180, image.Height);
    }

    [Fact]
    public void ALockedConfigEndsItsWalkAndTheRunEnds()
    {
        string config = Write("a/config.txt", "kuid <kuid:1:2>\n");

        MainCompilerThumbnails tool;
        using (new FileStream(config, FileMode.Open, FileAccess.Read, FileShare.None))
            tool = Run<MainCompilerThumbnails>("m_debug=false", "m_directory=" + D);

        // The run still ends by printing DONE.
        Assert.EndsWith("Processing ...DONE\n", tool.m_console.text);
    }

    [Fact]
    public void StopEndsTheFolderWalkersBeforeTheyWrite()
    {
        string config = Write("a/config.txt", "kuid <kuid:1:2>\n");

        var tool = Run<MainCompilerThumbnails>("m_debug=false", "m_directory=" + D, "click=m_btnComplie", "send=Stop");

        // Stop right after the click reports STOPPED, leaving the config and its folder untouched.
        Assert.Contains("Processing ...STOPPED", tool.m_console.text);
        Assert.Equal("kuid <kuid:1:2>\n", File.ReadAllText(config));
        Assert.False(File.Exists(Path.Combine(D, "a", "thumbnail.jpg")));
    }
}
