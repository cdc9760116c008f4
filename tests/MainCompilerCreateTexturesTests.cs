using System;
using System.IO;
using System.Linq;
using Xunit;

public class MainCompilerCreateTexturesTests : Scene
{
    [Fact]
    public void PrintsTheBytesOfEachPitDirtTexture()
    {
        Write("a/pit_dirt.texture", "A");
        Write("a/other.texture", "C");
        Write("a/b/PIT_DIRT.texture", "B");
        var output = new StringWriter();
        TextWriter stdout = Console.Out;
        Console.SetOut(output);
        try { Run<MainCompilerCreateTextures>("m_directory=" + D); }
        finally { Console.SetOut(stdout); }

        Assert.Equal(new[] { "line: 65", "line: 66" }, output.ToString().Split('\n').Where(l => l.StartsWith("line: ")));
    }
}
