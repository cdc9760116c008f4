using System.IO;
using Xunit;

public class MainCompilerDLSTests : Scene
{
    [Fact]
    public void ListsEachConfigAndCopiesItsThumbnail()
    {
        Write("s/config.txt", "kuid <kuid:100:2>\nmap-kuid <kuid:100:1>\nusername \"A Session\"\ncategory-class \"YP\"\ntrainz-build 4.6\ndescription \"Why? Fun\n& more\"\n");
        Write("s/thumbnail.jpg", "jpg");

        Run<MainCompilerDLS>("m_directory=" + D, "m_debug=false", "m_isMobile=true", "m_applyParentIfPossible=true");

        Assert.Equal(new[] { "http://www.dls-admin.example/admin/scripts/AddPaywareAsset.php?KUID=<kuid:100:2>&Name=A Session&CategoryList=SS;%23TMOB&Build=4.6&ParentKUID=<kuid:100:1>&Description=Why. Fun and more" },
            File.ReadAllLines(Path.Combine(D, "DLS.txt")));
        Assert.Equal("jpg", File.ReadAllText(Path.Combine(D, "kuid_100_2.jpg")));
    }
}
