using System.IO;
using System.Linq;
using Xunit;

public class MainCompilerDelTests : Scene
{
    [Fact]
    public void PreviewListsTheMatchesAndOffDeletesThem()
    {
        string hit = Write("a/x_old.bak", ""), deep = Write("a/b/y_old.bak", ""), keep = Write("a/keep.txt", ""), top = Write("top_old.bak", "");

        var tool = Run<MainCompilerDel>("m_directory=" + D, "m_searchFor=_Old", "m_previewDeletion=true");

        Assert.Contains("FILE SHOW: " + hit + "\n", tool.m_console.text);
        Assert.Contains("FILE SHOW: " + deep + "\n", tool.m_console.text);
        Assert.True(File.Exists(hit) && File.Exists(deep));

        Run<MainCompilerDel>("m_directory=" + D, "m_searchFor=_Old", "m_previewDeletion=false");

        Assert.Equal(new[] { keep, top }.OrderBy(f => f), Directory.GetFiles(D, "*", SearchOption.AllDirectories).OrderBy(f => f));
    }
}
