/*
 * Checks that only files named pit_dirt.texture, in any letter case and at any depth, have each
 * byte printed as a "line: " entry: "AB" and "CDE" give 65 to 69, and the 88 of other.texture's
 * "X" must not appear.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

public class MainCompilerCreateTexturesTests : Scene
{
    [Fact]
    public void PrintsTheBytesOfEachPitDirtTexture()
    {
        Write("a/pit_dirt.texture", "AB");
        Write("a/other.texture", "X");
        Write("a/b/PIT_DIRT.texture", "CDE");
        var output = new StringWriter();
        TextWriter stdout = Console.Out;
        Console.SetOut(output);
        try { Run<MainCompilerCreateTextures>("m_directory=" + D); }
        finally { Console.SetOut(stdout); }

        Assert.Equal(new[] { "line: 65", "line: 66", "line: 67", "line: 68", "line: 69" }, output.ToString().Split('\n').Where(l => l.StartsWith("line: ")));
    }
}
