/*
 * Saves and restores the AvalonDock pane layout in a file beside the program, through
 * AvalonDock's XML layout serializer.
 */
using System;
using System.IO;
using Xceed.Wpf.AvalonDock;
using Xceed.Wpf.AvalonDock.Layout.Serialization;

namespace BELVAVIO.LayoutLib
{
    public static class AvalonDockLayoutUtil
    {
        /// <summary> 読み込み中の各ペインについて呼ばれる </summary>
        public delegate void DeserializeLayoutHundler(object sender, LayoutSerializationCallbackEventArgs e);

        /// <summary> レイアウトファイル (プログラムと同じフォルダー) </summary>
        public static string LayoutFileName
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Layout.xml"); }
        }

        public static void SaveLayout(DockingManager manager, string path)
        {
            new XmlLayoutSerializer(manager).Serialize(path);
        }

        /// <summary> ファイルが無ければ何もしない </summary>
        public static void LoadLayout(DockingManager manager, string path, DeserializeLayoutHundler hundler)
        {
            if (!File.Exists(path))
            {
                return;
            }
            var serializer = new XmlLayoutSerializer(manager);
            serializer.LayoutSerializationCallback += new EventHandler<LayoutSerializationCallbackEventArgs>(hundler);
            serializer.Deserialize(path);
        }
    }
}
