// Stand-in for UnityEngine (CoreModule): Resources and TextAsset, read from the host's resources folder.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path)
        {
            return Engine.Assets.Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Engine.Assets.Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            return Engine.Assets.Load(path, systemTypeInstance ?? typeof(Object));
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            Engine.Assets.Unload(assetToUnload);
        }
    }

    public class TextAsset : Object
    {
        string m_Text;

        public TextAsset()
        {
            m_Text = "";
        }

        public TextAsset(string text)
        {
            m_Text = text;
        }

        internal TextAsset(byte[] bytes)
        {
            m_Text = new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF');
        }

        public string text
        {
            get { return m_Text; }
        }

        public override string ToString()
        {
            return m_Text;
        }
    }

    public static partial class Engine
    {
        internal static partial class Assets
        {
            /// <summary>
            /// Only these five extensions are searched, fewer than Unity accepts for text assets,
            /// which also takes others such as .html, .htm and .yaml.
            /// </summary>
            static readonly string[] s_TextExtensions = { ".json", ".txt", ".bytes", ".xml", ".csv" };

            internal static string FindTextFile(string path)
            {
                string root = Engine.resourcesPath;
                if (string.IsNullOrEmpty(root) || !Directory.Exists(root))
                {
                    return null;
                }
                foreach (string extension in s_TextExtensions)
                {
                    string file = FindCaseInsensitive(root, path + extension);
                    if (file != null)
                    {
                        return file;
                    }
                }
                return null;
            }

            static string FindCaseInsensitive(string root, string relative)
            {
                string exact = Path.Combine(root, relative);
                if (File.Exists(exact))
                {
                    return exact;
                }
                string current = root;
                string[] parts = relative.Split('/');
                for (int i = 0; i < parts.Length; i++)
                {
                    string match = null;
                    bool last = i == parts.Length - 1;
                    if (!Directory.Exists(current))
                    {
                        return null;
                    }
                    foreach (string entry in last ? Directory.EnumerateFiles(current) : Directory.EnumerateDirectories(current))
                    {
                        if (string.Equals(Path.GetFileName(entry), parts[i], StringComparison.OrdinalIgnoreCase))
                        {
                            match = entry;
                            break;
                        }
                    }
                    if (match == null)
                    {
                        return null;
                    }
                    current = match;
                }
                return current;
            }

            internal static TextAsset LoadText(string path)
            {
                string file = FindTextFile(path);
                if (file == null)
                {
                    return null;
                }
                return new TextAsset(File.ReadAllBytes(file)) { name = LastSegment(path) };
            }

            internal static string LastSegment(string path)
            {
                int slash = path.LastIndexOf('/');
                return slash < 0 ? path : path.Substring(slash + 1);
            }
        }
    }
}
