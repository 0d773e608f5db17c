// Stand-in for Unity's Resources and TextAsset: text assets read from Assets/Resources beside the build.
using System;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; } = "";

        public override string ToString()
        {
            return text;
        }
    }

    public static class Resources
    {
        /// <summary>The file Assets/Resources/path.* (any extension) as a TextAsset; null when absent or T is another asset kind.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (!typeof(T).IsAssignableFrom(typeof(TextAsset)))
            {
                return null;
            }
            var full = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            var files = Directory.GetFiles(dir, Path.GetFileName(full) + ".*");
            if (files.Length == 0)
            {
                return null;
            }
            Array.Sort(files, StringComparer.Ordinal);
            return (T)(Object)new TextAsset(File.ReadAllText(files[0])) { name = Path.GetFileName(full) };
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { _done = true };
        }
    }
}
