using System.IO;
using Xunit;

public class MainCompilerGenerateNewBuildScripts2Tests : Scene
{
    [Fact]
    public void CopiesEachScriptWithThe44LinesRemdAndListsTheTzarcKuids()
    {
        Write("scripts/build.txt", "async archive-package \"44 a\"\nkeep this\n");
        Write("scripts/1 2.tzarc", "");

        // The second run finds the first run's output folder below D and leaves it unread.
        for (int i = 0; i < 2; i++)
            Run<MainCompilerGenerateNewBuildScripts2>("m_debug=false", "m_directorySource=" + D);

        string output = Path.Combine(D, "output");
        Assert.Equal("REM async archive-package \"44 a\"\nkeep this\n\n", File.ReadAllText(Path.Combine(output, "build.txt")));
        Assert.Equal("<1:2>,\n", File.ReadAllText(Path.Combine(output, "kuid_listing.txt")));
    }
}
