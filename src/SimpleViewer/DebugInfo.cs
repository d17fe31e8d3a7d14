/*
 * Debug-info window tied to the main window: the constructor hands DebugInfoBase.Setting a tick
 * handler, a one-second interval and a start position just right of the main window's top-right
 * corner, and each tick calls RegisterInformation.
 */
using System;
using BELVAVIO.CommonLib;

namespace SimpleViewer
{
    /// <summary>
    /// デバッグ情報の出力
    /// </summary>
    class DebugInfo : DebugInfoBase
    {
        MainWindow MainWnd = null;

        /// <summary> メインウィンドウ基準のデバッグ情報出力ウィンドウ位置に合わせよう </summary>
        public DebugInfo(MainWindow wnd) : base()
        {
            MainWnd = wnd;
            base.Setting(new EventHandler(this.DebugInfo_Tick), new TimeSpan(0,0,1), MainWnd.Left + MainWnd.Width, MainWnd.Top);
        }

        /// <summary> 一定の時間経過ごとにメインウィンドウの様子からデバッグ情報を更新 </summary>
        private void DebugInfo_Tick(object sender, EventArgs age)
        {
            RegisterInformation();
        }

        /// <summary> 1秒ごとにデバッグ情報を登録 </summary>
        void RegisterInformation()
        {
        }
        
    }
}
