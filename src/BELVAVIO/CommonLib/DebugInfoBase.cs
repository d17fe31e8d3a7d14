/*
 * Base of the debug-information window: Setting places the window and starts a timer that calls
 * the given handler, and Finish stops the timer and closes the window.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace BELVAVIO.CommonLib
{
    public class DebugInfoBase : Window
    {
        private readonly DispatcherTimer timer = new DispatcherTimer();

        public DebugInfoBase()
        {
            Title = "Debug";
            Width = 300;
            Height = 300;
            ShowInTaskbar = false;
        }

        /// <summary> 表示位置を決め、interval ごとに tick を呼ぶ </summary>
        public void Setting(EventHandler tick, TimeSpan interval, double left, double top)
        {
            WindowStartupLocation = WindowStartupLocation.Manual;
            Left = left;
            Top = top;
            timer.Interval = interval;
            timer.Tick += tick;
            timer.Start();
        }

        /// <summary> タイマーを止めて閉じる </summary>
        public void Finish()
        {
            timer.Stop();
            Close();
        }
    }
}
