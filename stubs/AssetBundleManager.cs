// Replacement for Unity's AssetBundleManager (AssetBundles): the store is a folder (or file://
// URL) where a bundle is a text file that lists its scenes, one a line.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AssetBundles
{
    public class AssetBundleLoadOperation : IEnumerator
    {
        readonly AsyncOperation m_Operation;
        internal AssetBundleLoadOperation(AsyncOperation _Operation) { m_Operation = _Operation; }

        public object Current => null;
        public bool MoveNext() => m_Operation != null && !m_Operation.isDone;
        public void Reset() { }
    }

    public static class AssetBundleManager
    {
        static string s_Store = "";

        public static void SetSourceAssetBundleURL(string _Url) =>
            s_Store = _Url.StartsWith("file://") ? new Uri(_Url).LocalPath : _Url;

        /// <summary>
        /// Loads no manifest, where Unity's AssetBundles sample loads one, so yielding this
        /// operation waits on nothing.
        /// </summary>
        public static AssetBundleLoadOperation Initialize() => new AssetBundleLoadOperation(null);

        public static AssetBundleLoadOperation LoadLevelAsync(string _AssetBundleName, string _LevelName, bool _IsAdditive)
        {
            string Bundle = Path.Combine(s_Store, _AssetBundleName ?? "");
            if (!File.Exists(Bundle) || !File.ReadAllLines(Bundle).Contains(_LevelName))
            {
                Debug.LogError("There is no scene with name \"" + _LevelName + "\" in " + Bundle);
                return null;
            }
            return new AssetBundleLoadOperation(SceneManager.LoadSceneAsync(_LevelName, _IsAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single));
        }
    }
}
