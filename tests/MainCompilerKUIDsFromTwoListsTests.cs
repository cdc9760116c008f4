/*
 * Checks the tool that lists the kuids found in .txt and .rtf files below one folder, minus those
 * found below a cull folder. The rest go to KUID_Listing.txt in the first folder. Repeat runs and
 * locked files in either folder are covered too.
 */
using System.IO;
using Xunit;

public class MainCompilerKUIDsFromTwoListsTests : Scene
{
    [Fact]
    public void ListsTheKuidsNotInTheCullFolder()
    {
        Write("list/a/l.txt", "<kuid:1:1>\n<kuid:1:2>\n<kuid:1:4>\n");
        Write("list/a/b/m.rtf", "<kuid:1:3>\n");
        // Cull kuids are found even with other text around them on the line.
        Write("cull/c/c.txt", "x <kuid:1:2> y\n<kuid:1:1>\n");

        Run<MainCompilerKUIDsFromTwoLists>("m_directory=" + D + "/list", "m_directoryCull=" + D + "/cull", "m_debug=false");

        // 1:1 and 1:2 are culled, leaving 1:3 from the nested .rtf and 1:4, then an extra newline.
        Assert.Equal("<kuid:1:3>\n<kuid:1:4>\n\n", File.ReadAllText(Path.Combine(D, "list/KUID_Listing.txt")));
    }

    [Fact]
    public void ProcessAfterAStopOrAFinishedRunListsEachKuidOnce()
    {
        Write("list/a/l.txt", "<kuid:1:1>\n<kuid:1:2>\n");
        Write("cull/c/c.txt", "<kuid:1:2>\n");
        string listing = Path.Combine(D, "list/KUID_Listing.txt");

        // A Stop between two clicks must not leave the first run's kuid in the listing twice.
        var tool = Run<MainCompilerKUIDsFromTwoLists>("m_debug=false", "m_directory=" + D + "/list", "m_directoryCull=" + D + "/cull", "click=m_btnComplie", "send=Stop", "click=m_btnComplie");
        Assert.Equal("<kuid:1:1>\n\n", File.ReadAllText(listing));

        // A further click after a finished run rewrites the listing with the same single kuid.
        ClickAgain(tool.m_btnComplie);
        Assert.Equal("<kuid:1:1>\n\n", File.ReadAllText(listing));
    }

    [Fact]
    public void LockedFilesAreSkippedAndTheRunEnds()
    {
        Write("list/a/l.txt", "<kuid:1:1>\n<kuid:1:2>\n");
        string lockedInList = Write("list/b/l.txt", "<kuid:1:3>\n");
        Write("cull/c/c.txt", "<kuid:1:2>\n");
        string lockedInCull = Write("cull/d/c.txt", "<kuid:1:1>\n");

        // Held open without sharing, as another program may hold them.
        using (new FileStream(lockedInList, FileMode.Open, FileAccess.Read, FileShare.None))
        using (new FileStream(lockedInCull, FileMode.Open, FileAccess.Read, FileShare.None))
        {
            Run<MainCompilerKUIDsFromTwoLists>("m_debug=false", "m_directory=" + D + "/list", "m_directoryCull=" + D + "/cull");
        }

        // 1:3 is absent because its list file was locked. 1:1 stays because the cull file holding
        // it was locked.
        Assert.Equal("<kuid:1:1>\n\n", File.ReadAllText(Path.Combine(D, "list/KUID_Listing.txt")));
    }
}
