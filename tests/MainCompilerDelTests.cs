/*
 * Checks that the deletion tool lists the files whose paths contain the search text when
 * previewing, refuses an empty search, and otherwise deletes the matches.
 */
using System.IO;
using Xunit;

public class MainCompilerDelTests : Scene
{
    [Fact]
    public void PreviewListsTheMatchesAndOffDeletesThem()
    {
        // _Old must match the lower-case _old names, and top_old.bak sits in the folder itself. So
        // matching ignores case and covers the top level as well as subfolders.
        string hit = Write("a/x_old.bak", ""), deep = Write("a/b/y_old.bak", ""), keep = Write("a/keep.txt", ""), top = Write("top_old.bak", "");

        var tool = Run<MainCompilerDel>("m_directory=" + D, "m_searchFor=_Old", "m_previewDeletion=true");

        Assert.Contains("FILE SHOW: " + hit + "\n", tool.m_console.text);
        Assert.Contains("FILE SHOW: " + deep + "\n", tool.m_console.text);
        Assert.Contains("FILE SHOW: " + top + "\n", tool.m_console.text);
        Assert.True(File.Exists(hit) && File.Exists(deep) && File.Exists(top));

        // An empty search would match every path, so nothing is deleted.
        tool = Run<MainCompilerDel>("m_directory=" + D, "m_previewDeletion=false");

        Assert.Contains("Search For text is empty\n", tool.m_console.text);
        Assert.Equal(4, Directory.GetFiles(D, "*", SearchOption.AllDirectories).Length);

        Run<MainCompilerDel>("m_directory=" + D, "m_searchFor=_Old", "m_previewDeletion=false");

        Assert.Equal(new[] { keep }, Directory.GetFiles(D, "*", SearchOption.AllDirectories));
    }
}
