/*
 * Checks the config kuid lister. It reads each config.txt below a folder and writes the kuid from
 * its kuid line to KUID_Listing.txt in that folder. Further cases cover a missing folder, Quit,
 * Stop, a second click, and a config held open without sharing.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MainCompilerKUIDsTests : Scene
{
    [Fact]
    public void ListsTheKuidOfEveryConfigBelowTheFolder()
    {
        // Only the kuid line counts, so map-kuid and username lines add nothing.
        Write("a/config.txt", "kuid <kuid:111:222>\nmap-kuid <kuid:111:9>\nusername \"a\"\n");
        // A tab between the key and the kuid is accepted too.
        Write("a/b/config.txt", "kuid\t<kuid2:5:6:7>\n");

        var tool = Run<MainCompilerKUIDs>("m_directory=" + D);

        // Carriage returns are stripped before comparing, so this run may end lines in CRLF.
        Assert.Equal("<kuid:111:222>\n<kuid2:5:6:7>\n\n", File.ReadAllText(Path.Combine(D, "KUID_Listing.txt")).Replace("\r", ""));
        Assert.Contains("Processing ...DONE", tool.m_console.text);
    }

    [Fact]
    public void AMissingFolderWritesNothing()
    {
        string missing = Path.Combine(D, "missing");

        var tool = Run<MainCompilerKUIDs>("m_directory=" + missing);

        Assert.Contains("Directory doesn't exist", tool.m_console.text);
        // Nothing at all is created in D, neither the missing folder nor a listing.
        Assert.Empty(Directory.GetFileSystemEntries(D));
    }

    [Fact]
    public void QuitEndsTheRunAtOnce()
    {
        Write("a/config.txt", "kuid <kuid:111:222>\n");

        Run<MainCompilerKUIDs>("m_directory=" + D, "click=m_btnComplie", "send=Quit");

        // Time.time staying at zero shows that no frame ran after Quit.
        Assert.Equal(0.0f, Time.time);
        Assert.False(File.Exists(Path.Combine(D, "KUID_Listing.txt")));
    }

    [Fact]
    public void ProcessAfterAStopOrAFinishedRunListsEachKuidOnce()
    {
        Write("a/config.txt", "kuid <kuid:111:222>\n");
        string listing = Path.Combine(D, "KUID_Listing.txt");

        // The walk has read the kuid when Stop comes, before the first frame.
        var tool = Run<MainCompilerKUIDs>("m_debug=false", "m_directory=" + D, "click=m_btnComplie", "send=Stop", "click=m_btnComplie");
        Assert.Equal("<kuid:111:222>\n\n", File.ReadAllText(listing));

        ClickAgain(tool.m_btnComplie);
        Assert.Equal("<kuid:111:222>\n\n", File.ReadAllText(listing));
    }

    [Fact]
    public void ALockedConfigIsSkippedAndTheRunEnds()
    {
        Write("a/config.txt", "kuid <kuid:1:1>\n");
        string locked = Write("b/config.txt", "kuid <kuid:2:2>\n");

        // Held open without sharing, as another program may hold it.
        using (new FileStream(locked, FileMode.Open, FileAccess.Read, FileShare.None))
        {
            Run<MainCompilerKUIDs>("m_debug=false", "m_directory=" + D);
        }

        // b/config.txt's kuid is missing because that file could not be opened.
        Assert.Equal("<kuid:1:1>\n\n", File.ReadAllText(Path.Combine(D, "KUID_Listing.txt")));
    }
}
