namespace ScratchDataViewer
{
    partial class ScratchProperties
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
            this.caption1 = new System.Windows.Forms.Label();
            this.labelVersion = new System.Windows.Forms.Label();
            this.caption2 = new System.Windows.Forms.Label();
            this.labelLength = new System.Windows.Forms.Label();
            this.caption3 = new System.Windows.Forms.Label();
            this.label1Velocity = new System.Windows.Forms.Label();
            this.caption4 = new System.Windows.Forms.Label();
            this.labelCaptureRate = new System.Windows.Forms.Label();
            this.caption5 = new System.Windows.Forms.Label();
            this.label1ScratchStart = new System.Windows.Forms.Label();
            this.caption6 = new System.Windows.Forms.Label();
            this.labelStartLoad = new System.Windows.Forms.Label();
            this.caption7 = new System.Windows.Forms.Label();
            this.labelEndLoad = new System.Windows.Forms.Label();
            this.caption8 = new System.Windows.Forms.Label();
            this.labelMHC = new System.Windows.Forms.Label();
            this.caption9 = new System.Windows.Forms.Label();
            this.labelXLoadTare = new System.Windows.Forms.Label();
            this.caption10 = new System.Windows.Forms.Label();
            this.labelZLoadTare = new System.Windows.Forms.Label();
            this.caption11 = new System.Windows.Forms.Label();
            this.label1XPositionTare = new System.Windows.Forms.Label();
            this.caption12 = new System.Windows.Forms.Label();
            this.labelZDepthTare = new System.Windows.Forms.Label();
            this.caption13 = new System.Windows.Forms.Label();
            this.labelComments = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // caption1
            // 
            this.caption1.AutoSize = true;
            this.caption1.Location = new System.Drawing.Point(12, 9);
            this.caption1.Name = "caption1";
            this.caption1.Text = "Version:";
            // 
            // labelVersion
            // 
            this.labelVersion.AutoSize = true;
            this.labelVersion.Location = new System.Drawing.Point(184, 9);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Text = "-";
            // 
            // caption2
            // 
            this.caption2.AutoSize = true;
            this.caption2.Location = new System.Drawing.Point(12, 27);
            this.caption2.Name = "caption2";
            this.caption2.Text = "Length (mm):";
            // 
            // labelLength
            // 
            this.labelLength.AutoSize = true;
            this.labelLength.Location = new System.Drawing.Point(184, 27);
            this.labelLength.Name = "labelLength";
            this.labelLength.Text = "-";
            // 
            // caption3
            // 
            this.caption3.AutoSize = true;
            this.caption3.Location = new System.Drawing.Point(12, 45);
            this.caption3.Name = "caption3";
            this.caption3.Text = "Velocity (mm/s):";
            // 
            // label1Velocity
            // 
            this.label1Velocity.AutoSize = true;
            this.label1Velocity.Location = new System.Drawing.Point(184, 45);
            this.label1Velocity.Name = "label1Velocity";
            this.label1Velocity.Text = "-";
            // 
            // caption4
            // 
            this.caption4.AutoSize = true;
            this.caption4.Location = new System.Drawing.Point(12, 63);
            this.caption4.Name = "caption4";
            this.caption4.Text = "Capture Rate (samples/s):";
            // 
            // labelCaptureRate
            // 
            this.labelCaptureRate.AutoSize = true;
            this.labelCaptureRate.Location = new System.Drawing.Point(184, 63);
            this.labelCaptureRate.Name = "labelCaptureRate";
            this.labelCaptureRate.Text = "-";
            // 
            // caption5
            // 
            this.caption5.AutoSize = true;
            this.caption5.Location = new System.Drawing.Point(12, 81);
            this.caption5.Name = "caption5";
            this.caption5.Text = "Scratch Start:";
            // 
            // label1ScratchStart
            // 
            this.label1ScratchStart.AutoSize = true;
            this.label1ScratchStart.Location = new System.Drawing.Point(184, 81);
            this.label1ScratchStart.Name = "label1ScratchStart";
            this.label1ScratchStart.Text = "-";
            // 
            // caption6
            // 
            this.caption6.AutoSize = true;
            this.caption6.Location = new System.Drawing.Point(12, 99);
            this.caption6.Name = "caption6";
            this.caption6.Text = "Start Load:";
            // 
            // labelStartLoad
            // 
            this.labelStartLoad.AutoSize = true;
            this.labelStartLoad.Location = new System.Drawing.Point(184, 99);
            this.labelStartLoad.Name = "labelStartLoad";
            this.labelStartLoad.Text = "-";
            // 
            // caption7
            // 
            this.caption7.AutoSize = true;
            this.caption7.Location = new System.Drawing.Point(12, 117);
            this.caption7.Name = "caption7";
            this.caption7.Text = "End Load:";
            // 
            // labelEndLoad
            // 
            this.labelEndLoad.AutoSize = true;
            this.labelEndLoad.Location = new System.Drawing.Point(184, 117);
            this.labelEndLoad.Name = "labelEndLoad";
            this.labelEndLoad.Text = "-";
            // 
            // caption8
            // 
            this.caption8.AutoSize = true;
            this.caption8.Location = new System.Drawing.Point(12, 135);
            this.caption8.Name = "caption8";
            this.caption8.Text = "MHC:";
            // 
            // labelMHC
            // 
            this.labelMHC.AutoSize = true;
            this.labelMHC.Location = new System.Drawing.Point(184, 135);
            this.labelMHC.Name = "labelMHC";
            this.labelMHC.Text = "-";
            // 
            // caption9
            // 
            this.caption9.AutoSize = true;
            this.caption9.Location = new System.Drawing.Point(12, 153);
            this.caption9.Name = "caption9";
            this.caption9.Text = "X Load Tare Value:";
            // 
            // labelXLoadTare
            // 
            this.labelXLoadTare.AutoSize = true;
            this.labelXLoadTare.Location = new System.Drawing.Point(184, 153);
            this.labelXLoadTare.Name = "labelXLoadTare";
            this.labelXLoadTare.Text = "-";
            // 
            // caption10
            // 
            this.caption10.AutoSize = true;
            this.caption10.Location = new System.Drawing.Point(12, 171);
            this.caption10.Name = "caption10";
            this.caption10.Text = "Z Load Tare Value:";
            // 
            // labelZLoadTare
            // 
            this.labelZLoadTare.AutoSize = true;
            this.labelZLoadTare.Location = new System.Drawing.Point(184, 171);
            this.labelZLoadTare.Name = "labelZLoadTare";
            this.labelZLoadTare.Text = "-";
            // 
            // caption11
            // 
            this.caption11.AutoSize = true;
            this.caption11.Location = new System.Drawing.Point(12, 189);
            this.caption11.Name = "caption11";
            this.caption11.Text = "X Position Tare Value:";
            // 
            // label1XPositionTare
            // 
            this.label1XPositionTare.AutoSize = true;
            this.label1XPositionTare.Location = new System.Drawing.Point(184, 189);
            this.label1XPositionTare.Name = "label1XPositionTare";
            this.label1XPositionTare.Text = "-";
            // 
            // caption12
            // 
            this.caption12.AutoSize = true;
            this.caption12.Location = new System.Drawing.Point(12, 207);
            this.caption12.Name = "caption12";
            this.caption12.Text = "Z Depth Tare Value:";
            // 
            // labelZDepthTare
            // 
            this.labelZDepthTare.AutoSize = true;
            this.labelZDepthTare.Location = new System.Drawing.Point(184, 207);
            this.labelZDepthTare.Name = "labelZDepthTare";
            this.labelZDepthTare.Text = "-";
            // 
            // caption13
            // 
            this.caption13.AutoSize = true;
            this.caption13.Location = new System.Drawing.Point(12, 225);
            this.caption13.Name = "caption13";
            this.caption13.Text = "Comments:";
            // 
            // labelComments
            // 
            this.labelComments.AutoSize = true;
            this.labelComments.Location = new System.Drawing.Point(184, 225);
            this.labelComments.Name = "labelComments";
            this.labelComments.Text = "-";
            // 
            // ScratchProperties
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(413, 255);
            this.Controls.Add(this.caption1);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.caption2);
            this.Controls.Add(this.labelLength);
            this.Controls.Add(this.caption3);
            this.Controls.Add(this.label1Velocity);
            this.Controls.Add(this.caption4);
            this.Controls.Add(this.labelCaptureRate);
            this.Controls.Add(this.caption5);
            this.Controls.Add(this.label1ScratchStart);
            this.Controls.Add(this.caption6);
            this.Controls.Add(this.labelStartLoad);
            this.Controls.Add(this.caption7);
            this.Controls.Add(this.labelEndLoad);
            this.Controls.Add(this.caption8);
            this.Controls.Add(this.labelMHC);
            this.Controls.Add(this.caption9);
            this.Controls.Add(this.labelXLoadTare);
            this.Controls.Add(this.caption10);
            this.Controls.Add(this.labelZLoadTare);
            this.Controls.Add(this.caption11);
            this.Controls.Add(this.label1XPositionTare);
            this.Controls.Add(this.caption12);
            this.Controls.Add(this.labelZDepthTare);
            this.Controls.Add(this.caption13);
            this.Controls.Add(this.labelComments);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ScratchProperties";
            this.Text = "Scratch Properties";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label caption1;
        public System.Windows.Forms.Label labelVersion;
        private System.Windows.Forms.Label caption2;
        public System.Windows.Forms.Label labelLength;
        private System.Windows.Forms.Label caption3;
        public System.Windows.Forms.Label label1Velocity;
        private System.Windows.Forms.Label caption4;
        public System.Windows.Forms.Label labelCaptureRate;
        private System.Windows.Forms.Label caption5;
        public System.Windows.Forms.Label label1ScratchStart;
        private System.Windows.Forms.Label caption6;
        public System.Windows.Forms.Label labelStartLoad;
        private System.Windows.Forms.Label caption7;
        public System.Windows.Forms.Label labelEndLoad;
        private System.Windows.Forms.Label caption8;
        public System.Windows.Forms.Label labelMHC;
        private System.Windows.Forms.Label caption9;
        public System.Windows.Forms.Label labelXLoadTare;
        private System.Windows.Forms.Label caption10;
        public System.Windows.Forms.Label labelZLoadTare;
        private System.Windows.Forms.Label caption11;
        public System.Windows.Forms.Label label1XPositionTare;
        private System.Windows.Forms.Label caption12;
        public System.Windows.Forms.Label labelZDepthTare;
        private System.Windows.Forms.Label caption13;
        public System.Windows.Forms.Label labelComments;
    }
}
