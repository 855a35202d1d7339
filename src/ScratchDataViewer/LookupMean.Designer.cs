namespace ScratchDataViewer
{
    partial class LookupMean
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
            this.Position = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.Radius = new System.Windows.Forms.NumericUpDown();
            this.Lookup = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.MeanLoad = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.Position)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Radius)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 14);
            this.label1.Name = "label1";
            this.label1.Text = "Position (mm):";
            // 
            // Position
            // 
            this.Position.DecimalPlaces = 2;
            this.Position.Location = new System.Drawing.Point(140, 12);
            this.Position.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.Position.Name = "Position";
            this.Position.Size = new System.Drawing.Size(80, 20);
            this.Position.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 40);
            this.label2.Name = "label2";
            this.label2.Text = "Radius (mm):";
            // 
            // Radius
            // 
            this.Radius.DecimalPlaces = 2;
            this.Radius.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            this.Radius.Location = new System.Drawing.Point(140, 38);
            this.Radius.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.Radius.Name = "Radius";
            this.Radius.Size = new System.Drawing.Size(80, 20);
            this.Radius.TabIndex = 1;
            this.Radius.Value = new decimal(new int[] { 5, 0, 0, 65536 });
            // 
            // Lookup
            // 
            this.Lookup.Location = new System.Drawing.Point(140, 64);
            this.Lookup.Name = "Lookup";
            this.Lookup.Size = new System.Drawing.Size(80, 23);
            this.Lookup.TabIndex = 2;
            this.Lookup.Text = "Lookup";
            this.Lookup.Click += new System.EventHandler(this.Lookup_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 96);
            this.label3.Name = "label3";
            this.label3.Text = "Mean Normal Load (N):";
            // 
            // MeanLoad
            // 
            this.MeanLoad.AutoSize = true;
            this.MeanLoad.Location = new System.Drawing.Point(140, 96);
            this.MeanLoad.Name = "MeanLoad";
            this.MeanLoad.Text = "-";
            // 
            // LookupMean
            // 
            this.AcceptButton = this.Lookup;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(240, 122);
            this.Controls.Add(this.MeanLoad);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.Lookup);
            this.Controls.Add(this.Radius);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.Position);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "LookupMean";
            this.Text = "Lookup Mean";
            ((System.ComponentModel.ISupportInitialize)(this.Position)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Radius)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown Position;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown Radius;
        private System.Windows.Forms.Button Lookup;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label MeanLoad;
    }
}
