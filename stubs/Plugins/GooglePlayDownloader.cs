// Stand-in for the Google Play expansion-file downloader: this is not Android, so there is no
// expansion storage and nothing to fetch.
public static class GooglePlayDownloader
{
    public static bool RunningOnAndroid() { return false; }
    public static string GetExpansionFilePath() { return null; }
    public static string GetMainOBBPath(string expansionFilePath) { return null; }
    public static string GetPatchOBBPath(string expansionFilePath) { return null; }
    public static void FetchOBB() { }
}

// Stand-ins for plug-ins whose namespaces scripts name but use nothing of.
namespace EasyRoads3Dv3 { }
namespace CnControls { }
