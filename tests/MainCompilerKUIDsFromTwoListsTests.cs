using System.IO;
using Xunit;

public class MainCompilerKUIDsFromTwoListsTests : Scene
{
    [Fact]
    public void ListsTheKuidsNotInTheCullFolder()
    {
        Write("list/a/l.txt", "<kuid:1:1>\n<kuid:1:2>\n");
        Write("list/a/b/m.rtf", "<kuid:1:3>\n");
        Write("cull/c/c.txt", "x <kuid:1:2> y\n");

        Run<MainCompilerKUIDsFromTwoLists>("m_directory=" + D + "/list", "m_directoryCull=" + D + "/cull", "m_debug=false");

        Assert.Equal("<kuid:1:3>\n<kuid:1:1>\n\n", File.ReadAllText(Path.Combine(D, "list/KUID_Listing.txt")));
    }
}
