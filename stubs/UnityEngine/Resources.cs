// Stand-in for the Unity engine's Resources and TextAsset (UnityEngine): loads files shipped under
// AppContext.BaseDirectory/Resources/<path>.<extension>: text and data files as a TextAsset, art as a
// blank placeholder; null when there is no such file.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal byte[] m_Bytes = new byte[0];

        /// <summary>The bytes read as UTF-8 (a byte order mark left out).</summary>
        public string text
        {
            get
            {
                bool bom = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF;
                return bom ? Encoding.UTF8.GetString(m_Bytes, 3, m_Bytes.Length - 3) : Encoding.UTF8.GetString(m_Bytes);
            }
        }
        public byte[] bytes { get { return m_Bytes; } }

        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static string FindFile(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
            {
                if (Path.GetFileNameWithoutExtension(file) == Path.GetFileName(full)) return file;
            }
            return null;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = FindFile(path);
            if (file == null) return null;
            string ext = Path.GetExtension(file).ToLowerInvariant();
            Object asset;
            if (typeof(Texture).IsAssignableFrom(systemTypeInstance) || ext == ".png" || ext == ".jpg" || ext == ".psd" || ext == ".tga")
            {
                asset = Png.BlankTextureFor(File.ReadAllBytes(file));
            }
            else if (typeof(AudioClip).IsAssignableFrom(systemTypeInstance) || ext == ".wav" || ext == ".mp3" || ext == ".ogg")
            {
                asset = new AudioClip();
            }
            else
            {
                TextAsset text = new TextAsset();
                text.m_Bytes = File.ReadAllBytes(file);
                asset = text;
            }
            if (!systemTypeInstance.IsInstanceOfType(asset)) return null;
            asset.name = Path.GetFileName(path);
            return asset;
        }
    }
}
