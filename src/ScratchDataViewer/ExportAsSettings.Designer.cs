namespace ScratchDataViewer
{
    partial class ExportAsSettings
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.ExportWidth = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.ExportHeight = new System.Windows.Forms.NumericUpDown();
            this.OK = new System.Windows.Forms.Button();
            this.Cancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.ExportWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ExportHeight)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 14);
            this.label1.Name = "label1";
            this.label1.Text = "Width (pixels):";
            // 
            // ExportWidth
            // 
            this.ExportWidth.Location = new System.Drawing.Point(110, 12);
            this.ExportWidth.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.ExportWidth.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.ExportWidth.Name = "ExportWidth";
            this.ExportWidth.Size = new System.Drawing.Size(80, 20);
            this.ExportWidth.TabIndex = 0;
            this.ExportWidth.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 40);
            this.label2.Name = "label2";
            this.label2.Text = "Height (pixels):";
            // 
            // ExportHeight
            // 
            this.ExportHeight.Location = new System.Drawing.Point(110, 38);
            this.ExportHeight.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.ExportHeight.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.ExportHeight.Name = "ExportHeight";
            this.ExportHeight.Size = new System.Drawing.Size(80, 20);
            this.ExportHeight.TabIndex = 1;
            this.ExportHeight.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // OK
            // 
            this.OK.Location = new System.Drawing.Point(34, 70);
            this.OK.Name = "OK";
            this.OK.Size = new System.Drawing.Size(75, 23);
            this.OK.TabIndex = 2;
            this.OK.Text = "OK";
            this.OK.Click += new System.EventHandler(this.OK_Click);
            // 
            // Cancel
            // 
            this.Cancel.Location = new System.Drawing.Point(115, 70);
            this.Cancel.Name = "Cancel";
            this.Cancel.Size = new System.Drawing.Size(75, 23);
            this.Cancel.TabIndex = 3;
            this.Cancel.Text = "Cancel";
            this.Cancel.Click += new System.EventHandler(this.Cancel_Click);
            // 
            // ExportAsSettings
            // 
            this.AcceptButton = this.OK;
            this.CancelButton = this.Cancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(210, 105);
            this.Controls.Add(this.Cancel);
            this.Controls.Add(this.OK);
            this.Controls.Add(this.ExportHeight);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.ExportWidth);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ExportAsSettings";
            this.Text = "Export Chart As";
            ((System.ComponentModel.ISupportInitialize)(this.ExportWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ExportHeight)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown ExportWidth;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown ExportHeight;
        private System.Windows.Forms.Button OK;
        private System.Windows.Forms.Button Cancel;
    }
}
