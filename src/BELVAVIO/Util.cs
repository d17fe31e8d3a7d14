/*
 * Small helpers shared by the viewer's windows: error dialogs, command-line quoting, the running
 * program's path, folder creation and relative paths.
 */
using System;
using System.IO;
using System.Windows;

namespace BELVAVIO
{
    public static class Util
    {
        /// <summary> エラーメッセージの表示 </summary>
        public static void ErrorDlg(string message)
        {
            MessageBox.Show(message, "エラー", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary> エラーメッセージと例外内容の表示 </summary>
        public static void ErrorDlg(string message, Exception e)
        {
            ErrorDlg(message + "\n" + e.Message);
        }

        /// <summary> コマンドライン用にダブルクォーテーションで囲む </summary>
        public static string DBL(string str)
        {
            return "\"" + str + "\"";
        }

        /// <summary> 実行中のプログラムのパス </summary>
        public static string ExePath
        {
            get { return Environment.ProcessPath; }
        }

        /// <summary> ディレクトリが無ければ作成、作成できなければ false </summary>
        public static bool CreateDirectorySafe(string path)
        {
            try
            {
                Directory.CreateDirectory(path);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary> from 以下の相対パス (C:\in と C:\in\sub\a.png なら sub\a.png) </summary>
        public static string GetRelativePath(string from, string path)
        {
            return Path.GetRelativePath(from, path);
        }
    }
}
