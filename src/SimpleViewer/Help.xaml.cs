/*
 * Help window that raises NotifyClose from OnClosing before the base class raises Closing, so
 * listeners hear of it even if a Closing handler later cancels.
 */
using System;
using System.Windows;

namespace SimpleViewer
{
    /// <summary>
    /// Help.xaml の相互作用ロジック
    /// </summary>
    public partial class Help : Window
    {
        public Help()
        {
            InitializeComponent();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // ヘルプで閉じられたことをメインウィンドウに知らせます
            NotifyClose?.Invoke(this, EventArgs.Empty);
            base.OnClosing(e);
        }

        public event EventHandler NotifyClose;
    }
}
