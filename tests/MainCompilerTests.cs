/*
 * Checks the main build tool, which writes to the current folder, so each run happens with D as
 * the current folder. A click writes a package script named from the labels and a build sheet.
 * Compile writes a .texture.txt beside each .tga in the subfolders.
 */
using System.IO;
using Xunit;

public class MainCompilerTests : Scene
{
    // The tool writes in the current folder.
    void RunInD(params string[] args)
    {
        string cwd = Directory.GetCurrentDirectory();
        // The current folder is put back in finally, so a failing run does not leave later tests
        // working in D.
        Directory.SetCurrentDirectory(D);
        try { Run<MainCompiler>(args); }
        finally { Directory.SetCurrentDirectory(cwd); }
    }

    [Fact]
    public void ClickWritesTheScriptAndTheBuildSheet()
    {
        RunInD("m_labelPackageID=sc1", "m_labelType=loco", "m_labelAuthor=abc", "m_labelProductName=My Train", @"m_labelInstallFromPath=c:\src\", "m_labelKUIDs=<kuid:1:2>");

        // The script name joins the id, type, author and product name with hyphens, and the space
        // in the name becomes an underscore.
        string script = File.ReadAllText(Path.Combine(D, "sc1-loco-abc-My_Train.txt"));
        Assert.Contains("installfrompath \"c:\\src\\My_Train\"\n", script);
        Assert.Contains("export-package desktop sc1 $(env:BUILDNUMBER) \"<kuid:1:2>\"\n", script);
        // The script ends with the archive line, with no newline after it.
        Assert.EndsWith("archive-package sc1-loco-abc-My_Train.cdp userdata\\packages\\sc1", script);
        Assert.StartsWith("TARGET PLATFORM", File.ReadAllText(Path.Combine(D, "test_buildsheet.txt")));
    }

    [Fact]
    public void CompileWritesATextureFileBesideEachTgaInTheSubfolders()
    {
        // An existing texture file is removed by Compile.
        string old = Write("t/old.texture.txt", "");
        Write("t/leaf_normal.tga", "");
        Write("t/oak_bark.tga", "");
        Write("t/u/needles.tga", "");
        // top.tga sits directly in the current folder and gets no texture file.
        Write("top.tga", "");

        RunInD("send=Compile");

        Assert.False(File.Exists(old));
        Assert.False(File.Exists(Path.Combine(D, "top.texture.txt")));
        // leaf_normal gets a normal-map hint, oak_bark an opaque alpha hint, and needles neither.
        Assert.Equal(new[] { "Primary=leaf_normal.tga", "Alpha=leaf_normal.tga", "Tile=st", "NormalMapHint=normalmap" }, File.ReadAllLines(Path.Combine(D, "t/leaf_normal.texture.txt")));
        Assert.Equal(new[] { "Primary=oak_bark.tga", "Alpha=oak_bark.tga", "Tile=st", "AlphaHint=opaque" }, File.ReadAllLines(Path.Combine(D, "t/oak_bark.texture.txt")));
        Assert.Equal(new[] { "Primary=needles.tga", "Alpha=needles.tga", "Tile=st" }, File.ReadAllLines(Path.Combine(D, "t/u/needles.texture.txt")));
    }
}
