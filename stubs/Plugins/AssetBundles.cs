// Stand-in for the AssetBundleManager scripts: the manifest (one bundle name a line) and each level's
// bundle are downloaded with WWW from BaseDownloadingURL; the level itself is then loaded by name.
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AssetBundles
{
    public abstract class AssetBundleLoadOperation : IEnumerator
    {
        public object Current { get { return null; } }
        public bool MoveNext() { return !IsDone(); }
        public void Reset() { }
        public abstract bool IsDone();
    }

    public class AssetBundleLoadManifestOperation : AssetBundleLoadOperation
    {
        WWW download;
        bool read;

        public AssetBundleLoadManifestOperation(string url) { download = new WWW(url); }

        public override bool IsDone()
        {
            if (!download.isDone) return false;
            if (!read)
            {
                read = true;
                if (download.error != null) Debug.LogError("Manifest: " + download.error);
                else AssetBundleManager.bundles = download.text.Split('\n').Select(s => s.Trim()).Where(s => s != "").ToArray();
            }
            return true;
        }
    }

    public class AssetBundleLoadLevelOperation : AssetBundleLoadOperation
    {
        string levelName;
        WWW download;
        AsyncOperation load;

        public AssetBundleLoadLevelOperation(string levelName, WWW download)
        {
            this.levelName = levelName;
            this.download = download;
        }

        public override bool IsDone()
        {
            if (load == null)
            {
                if (!download.isDone) return false;
                if (download.error != null)
                {
                    Debug.LogError("Bundle " + download.url + ": " + download.error);
                    return true;
                }
                // Always a single-scene load, since isAdditive from LoadLevelAsync is dropped,
                // unlike the AssetBundleManager, whose level operation loads additively when
                // asked.
                load = SceneManager.LoadSceneAsync(levelName);
                DownloadOBB.CurrentLoadSceneOperation = load;
            }
            return load.isDone;
        }
    }

    public static class AssetBundleManager
    {
        internal static string[] bundles = new string[0];

        public static string BaseDownloadingURL { get; set; } = "";

        public static void SetSourceAssetBundleURL(string absolutePath) { BaseDownloadingURL = absolutePath; }

        public static AssetBundleLoadManifestOperation Initialize()
        {
            return new AssetBundleLoadManifestOperation(BaseDownloadingURL + "AssetBundles");
        }

        /// <summary>Null, with an error logged, for a bundle the manifest lacks.</summary>
        public static AssetBundleLoadOperation LoadLevelAsync(string assetBundleName, string levelName, bool isAdditive)
        {
            if (!bundles.Contains(assetBundleName))
            {
                Debug.LogError("There is no asset bundle " + assetBundleName + " in the manifest");
                return null;
            }
            // Only the named bundle is fetched, whereas the AssetBundleManager would also load the
            // bundles it depends on, as listed in its manifest.
            var download = new WWW(BaseDownloadingURL + assetBundleName);
            DownloadOBB.CurrentLoadOperation = download;
            return new AssetBundleLoadLevelOperation(levelName, download);
        }
    }
}
