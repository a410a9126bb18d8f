/// <summary>
/// The app's settings. The Appodeal key is empty until one is set for a build.
/// </summary>
public class AppInfo
{
    public static AppInfo Instance = new AppInfo();

    public string ANDROID_APPODEAL_CODE = "";
}
