namespace MarketDll
{
    partial class UserControl3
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
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(25)))), ((int)(((byte)(27)))), ((int)(((byte)(31)))));
            this.Name = "UserControl3";
            this.Size = new System.Drawing.Size(800, 602);
            this.ResumeLayout(false);
        }
    }
}
