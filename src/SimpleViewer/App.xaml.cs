/*
 * Application class: StartupUri opens MainWindow, and OnStartup subscribes a handler that turns
 * any exception escaping the UI thread's dispatcher into an error dialog and marks it handled so
 * the app keeps running. CommandLineArgs reads a raw command-line argument by position.
 */
using System;
using System.Windows;
using BELVAVIO;
using BELVAVIO.CommonLib;

namespace SimpleViewer
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
        #region コマンドライン引数

        /// <summary>
        /// コマンドライン引数取得
        /// </summary>
        /// <param name="index">コマンドライン引数のアクセスポイント、0は何かのパスではなくコマンドを示す場合がある</param>
        /// <returns>指定したポイントでパスを返す、不正な場合は""</returns>
        public static string CommandLineArgs(int index)
        {
            var cmds = Environment.GetCommandLineArgs();
            // Index 0 is the program's own path, so a file passed at launch sits at 1; an index
            // past the end gives "" rather than throwing, and the index must not be negative.
            if (cmds == null || cmds.Length <= index)
            {
                return "";
            }
            return cmds[index];
        }
        #endregion

        #region 追加のUI周り

        /// <summary>
        /// アプリケーションの開始時
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(AppGlobalDispatcherUnhandledException);
        }

        /// <summary>
        /// UIスレッドで補足されなかった例外発生時の補足的な動作
        /// </summary>
        private void AppGlobalDispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
           Util.ErrorDlg("予期せぬエラー", e.Exception);
            // Marking it handled stops WPF from ending the process; exceptions on non-UI threads
            // do not reach this handler.
            e.Handled = true;
        }
    
        #endregion
    }
}
