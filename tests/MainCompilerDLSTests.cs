/*
 * Runs the DLS compiler over the config.txt files under the test folder. It checks the one URL
 * line that DLS.txt gets for each readable config, and the thumbnail copied beside it under the
 * asset's kuid, with colons turned to underscores.
 */
using System.IO;
using Xunit;

public class MainCompilerDLSTests : Scene
{
    [Fact]
    public void ListsEachConfigAndCopiesItsThumbnail()
    {
        Write("s/config.txt", "kuid <kuid:100:2>\nmap-kuid <kuid:100:1>\nusername \"A & Session\"\ncategory-class \"YP\"\ntrainz-build 4.6\ndescription \"Why? #1 Fun\n& 100% more\"\n");
        Write("s/thumbnail.jpg", "jpg");

        Run<MainCompilerDLS>("m_directory=" + D, "m_debug=false", "m_isMobile=true", "m_applyParentIfPossible=true");

        // Traced: & in the username and # and % in the description are escaped as %26, %23 and
        // %25. The ? becomes a period, the description's & becomes "and" and its line break a
        // space. YP with m_isMobile gives SS;%23TMOB, and map-kuid becomes ParentKUID.
        Assert.Equal(new[] { "http://www.dls-admin.example/admin/scripts/AddPaywareAsset.php?KUID=<kuid:100:2>&Name=A %26 Session&CategoryList=SS;%23TMOB&Build=4.6&ParentKUID=<kuid:100:1>&Description=Why. %231 Fun and 100%25 more" },
            File.ReadAllLines(Path.Combine(D, "DLS.txt")));
        Assert.Equal("jpg", File.ReadAllText(Path.Combine(D, "kuid_100_2.jpg")));
    }

    [Fact]
    public void AnUnclosedDescriptionALockedConfigOrALockedThumbnailStillEndsTheRun()
    {
        Write("s/config.txt", "kuid <kuid:100:2>\nusername \"Open\"\ncategory-class \"YM\"\ntrainz-build 4.6\ndescription \"Never\nclosed\n");
        string lockedThumbnail = Write("s/thumbnail.jpg", "jpg");
        string lockedConfig = Write("t/config.txt", "kuid <kuid:100:3>\n");

        // Held open without sharing, as another program may hold them.
        using (new FileStream(lockedThumbnail, FileMode.Open, FileAccess.Read, FileShare.None))
        using (new FileStream(lockedConfig, FileMode.Open, FileAccess.Read, FileShare.None))
        {
            Run<MainCompilerDLS>("m_directory=" + D, "m_debug=false");
        }

        // The unclosed description runs to the end of the file, its line break becoming a space,
        // and YM gives RT. The locked config in t adds no line, and the locked thumbnail is not
        // copied.
        Assert.Equal(new[] { "http://www.dls-admin.example/admin/scripts/AddPaywareAsset.php?KUID=<kuid:100:2>&Name=Open&CategoryList=RT&Build=4.6&Description=Never closed" },
            File.ReadAllLines(Path.Combine(D, "DLS.txt")));
        Assert.False(File.Exists(Path.Combine(D, "kuid_100_2.jpg")));
    }

    [Fact]
    public void ProcessAfterAStopRunsAgain()
    {
        Write("s/config.txt", "kuid <kuid:100:2>\nusername \"A\"\ncategory-class \"YM\"\ntrainz-build 4.6\ndescription \"B\"\n");

        Run<MainCompilerDLS>("m_directory=" + D, "m_debug=false", "click=m_btnComplie", "send=Stop", "click=m_btnComplie");

        Assert.Equal(new[] { "http://www.dls-admin.example/admin/scripts/AddPaywareAsset.php?KUID=<kuid:100:2>&Name=A&CategoryList=RT&Build=4.6&Description=B" },
            File.ReadAllLines(Path.Combine(D, "DLS.txt")));
    }
}
