namespace SimpleViewer
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem ファイルFToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem 開くOToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem 終了XToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 表示HToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem RealImageMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ScaleImageMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ヘルプHToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem についてAToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem RecentlyUsedFilesMenuItem;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ファイルFToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.開くOToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RecentlyUsedFilesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.終了XToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.表示HToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.RealImageMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ScaleImageMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ヘルプHToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.についてAToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ファイルFToolStripMenuItem1,
            this.表示HToolStripMenuItem1,
            this.ヘルプHToolStripMenuItem1});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(138, 76);
            // 
            // ファイルFToolStripMenuItem1
            // 
            this.ファイルFToolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.開くOToolStripMenuItem,
            this.RecentlyUsedFilesMenuItem,
            this.toolStripSeparator2,
            this.終了XToolStripMenuItem});
            this.ファイルFToolStripMenuItem1.Name = "ファイルFToolStripMenuItem1";
            this.ファイルFToolStripMenuItem1.Size = new System.Drawing.Size(137, 24);
            this.ファイルFToolStripMenuItem1.Text = "ファイル(&F)";
            // 
            // 開くOToolStripMenuItem
            // 
            this.開くOToolStripMenuItem.Name = "開くOToolStripMenuItem";
            this.開くOToolStripMenuItem.Size = new System.Drawing.Size(217, 26);
            this.開くOToolStripMenuItem.Text = "開く(&O)";
            this.開くOToolStripMenuItem.Click += new System.EventHandler(this.OpenFileMenuItem_Click);
            // 
            // RecentlyUsedFilesMenuItem
            // 
            this.RecentlyUsedFilesMenuItem.Name = "RecentlyUsedFilesMenuItem";
            this.RecentlyUsedFilesMenuItem.Size = new System.Drawing.Size(217, 26);
            this.RecentlyUsedFilesMenuItem.Text = "最近使ったファイル(&F)";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(214, 6);
            // 
            // 終了XToolStripMenuItem
            // 
            this.終了XToolStripMenuItem.Name = "終了XToolStripMenuItem";
            this.終了XToolStripMenuItem.Size = new System.Drawing.Size(217, 26);
            this.終了XToolStripMenuItem.Text = "終了(&X)";
            this.終了XToolStripMenuItem.Click += new System.EventHandler(this.ExitMenuItem_Click);
            // 
            // 表示HToolStripMenuItem1
            // 
            this.表示HToolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.RealImageMenuItem,
            this.ScaleImageMenuItem});
            this.表示HToolStripMenuItem1.Name = "表示HToolStripMenuItem1";
            this.表示HToolStripMenuItem1.Size = new System.Drawing.Size(137, 24);
            this.表示HToolStripMenuItem1.Text = "表示(&H)";
            // 
            // RealImageMenuItem
            // 
            this.RealImageMenuItem.Enabled = false;
            this.RealImageMenuItem.Name = "RealImageMenuItem";
            this.RealImageMenuItem.Size = new System.Drawing.Size(186, 26);
            this.RealImageMenuItem.Text = "実サイズ表示";
            this.RealImageMenuItem.Click += new System.EventHandler(this.RealImageMenuItem_Click);
            // 
            // ScaleImageMenuItem
            // 
            this.ScaleImageMenuItem.Enabled = false;
            this.ScaleImageMenuItem.Name = "ScaleImageMenuItem";
            this.ScaleImageMenuItem.Size = new System.Drawing.Size(186, 26);
            this.ScaleImageMenuItem.Text = "画面に合わせる";
            this.ScaleImageMenuItem.Click += new System.EventHandler(this.ScaleImageMenuItem_Click);
            // 
            // ヘルプHToolStripMenuItem1
            // 
            this.ヘルプHToolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.についてAToolStripMenuItem});
            this.ヘルプHToolStripMenuItem1.Name = "ヘルプHToolStripMenuItem1";
            this.ヘルプHToolStripMenuItem1.Size = new System.Drawing.Size(137, 24);
            this.ヘルプHToolStripMenuItem1.Text = "ヘルプ(&H)";
            // 
            // についてAToolStripMenuItem
            // 
            this.についてAToolStripMenuItem.Name = "についてAToolStripMenuItem";
            this.についてAToolStripMenuItem.Size = new System.Drawing.Size(259, 26);
            this.についてAToolStripMenuItem.Text = "SimpleViewerについて(&A)...";
            this.についてAToolStripMenuItem.Click += new System.EventHandler(this.AboutMenuItem_Click);
            // 
            // MainForm
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(622, 433);
            this.ContextMenuStrip = this.contextMenuStrip1;
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Yu Gothic UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SimpleViewer";
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
