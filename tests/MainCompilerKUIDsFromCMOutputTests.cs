using System.IO;
using Xunit;

public class MainCompilerKUIDsFromCMOutputTests : Scene
{
    [Fact]
    public void ListsEveryKuidInTheTextFiles()
    {
        Write("a/list.txt", "asset <KUID:1:2> ok\nends with <kuid:7:7>\n");
        Write("a/skip.dat", "<kuid:9:9>\n");
        Write("a/b/out.rtf", "{\\rtf <kuid2:3:4:5>}\n");

        Run<MainCompilerKUIDsFromCMOutput>("m_directory=" + D, "m_debug=false");
        Assert.Equal("<kuid:1:2>\n<kuid:7:7>\n<kuid2:3:4:5>\n\n", File.ReadAllText(Path.Combine(D, "KUID_Listing.txt")));

        Run<MainCompilerKUIDsFromCMOutput>("m_directory=" + D, "m_debug=false", "m_forBuildScript=true");
        Assert.Equal("\"<kuid:1:2>\" \"<kuid:7:7>\" \"<kuid2:3:4:5>\" \n", File.ReadAllText(Path.Combine(D, "KUID_Listing.txt")));
    }
}
