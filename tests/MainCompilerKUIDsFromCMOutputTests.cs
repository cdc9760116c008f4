/*
 * Checks the kuid lister. It walks a folder's .txt and .rtf files and writes every kuid tag found,
 * in lower case, to KUID_Listing.txt in that folder. The tags go one per line, or quoted on one
 * line for a build script. Repeat runs and a locked file are covered too.
 */
using System.IO;
using Xunit;

public class MainCompilerKUIDsFromCMOutputTests : Scene
{
    [Fact]
    public void ListsEveryKuidInTheTextFiles()
    {
        // The upper-case KUID is written in lower case, and skip.dat is not read.
        Write("a/list.txt", "asset <KUID:1:2> ok\nends with <kuid:7:7>\n");
        Write("a/skip.dat", "<kuid:9:9>\n");
        Write("a/b/out.rtf", "{\\rtf <kuid2:3:4:5>}\n");

        Run<MainCompilerKUIDsFromCMOutput>("m_directory=" + D, "m_debug=false");
        // One kuid per line, then an extra newline at the end.
        Assert.Equal("<kuid:1:2>\n<kuid:7:7>\n<kuid2:3:4:5>\n\n", File.ReadAllText(Path.Combine(D, "KUID_Listing.txt")));

        Run<MainCompilerKUIDsFromCMOutput>("m_directory=" + D, "m_debug=false", "m_forBuildScript=true");
        // Build-script form: each kuid is quoted and followed by a space, then one newline ends
        // the file.
        Assert.Equal("\"<kuid:1:2>\" \"<kuid:7:7>\" \"<kuid2:3:4:5>\" \n", File.ReadAllText(Path.Combine(D, "KUID_Listing.txt")));
    }

    [Fact]
    public void ProcessAfterAStopOrAFinishedRunListsEachKuidOnce()
    {
        Write("a/list.txt", "<kuid:1:2>\n");
        string listing = Path.Combine(D, "KUID_Listing.txt");

        // A Stop between two clicks must not leave the first run's kuid in the listing twice.
        var tool = Run<MainCompilerKUIDsFromCMOutput>("m_debug=false", "m_directory=" + D, "click=m_btnComplie", "send=Stop", "click=m_btnComplie");
        Assert.Equal("<kuid:1:2>\n\n", File.ReadAllText(listing));

        // A further click after a finished run also rewrites the listing rather than adding to it.
        ClickAgain(tool.m_btnComplie);
        Assert.Equal("<kuid:1:2>\n\n", File.ReadAllText(listing));
    }

    [Fact]
    public void ALockedFileIsSkippedAndTheRunEnds()
    {
        Write("a/list.txt", "<kuid:1:2>\n");
        string locked = Write("b/list.txt", "<kuid:3:4>\n");

        // Held open without sharing, as another program may hold it.
        using (new FileStream(locked, FileMode.Open, FileAccess.Read, FileShare.None))
        {
            Run<MainCompilerKUIDsFromCMOutput>("m_debug=false", "m_directory=" + D);
        }

        // b/list.txt's kuid is missing because that file could not be opened.
        Assert.Equal("<kuid:1:2>\n\n", File.ReadAllText(Path.Combine(D, "KUID_Listing.txt")));
    }
}
