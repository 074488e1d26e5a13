namespace MarketDll
{
    partial class UserControl5
    {
        private System.ComponentModel.IContainer components = null;
        private CefSharp.WinForms.ChromiumWebBrowser webBrowser1;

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
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(25)))), ((int)(((byte)(27)))), ((int)(((byte)(31)))));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "UserControl5";
            this.Size = new System.Drawing.Size(856, 447);
            this.ResumeLayout(false);
        }
    }
}
