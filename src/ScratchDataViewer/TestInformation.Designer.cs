namespace ScratchDataViewer
{
    partial class TestInformation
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
            this.TestTime = new System.Windows.Forms.Label();
            this.Version = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.StartLoad = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.Comments = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.ScratchRate = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.ScratchStart = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.MHC = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.EndLoad = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.XPTare = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.ZPTare = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.ZTare = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.XTare = new System.Windows.Forms.Label();
            this.label25 = new System.Windows.Forms.Label();
            this.DataCaptureRate = new System.Windows.Forms.Label();
            this.label27 = new System.Windows.Forms.Label();
            this.LeadIn = new System.Windows.Forms.Label();
            this.label29 = new System.Windows.Forms.Label();
            this.ScratchLength = new System.Windows.Forms.Label();
            this.label31 = new System.Windows.Forms.Label();
            this.TotalDataPoints = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(69, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Time of Test:";
            // 
            // TestTime
            // 
            this.TestTime.AutoSize = true;
            this.TestTime.Location = new System.Drawing.Point(184, 9);
            this.TestTime.Name = "TestTime";
            this.TestTime.Size = new System.Drawing.Size(10, 13);
            this.TestTime.TabIndex = 1;
            this.TestTime.Text = "-";
            // 
            // Version
            // 
            this.Version.AutoSize = true;
            this.Version.Location = new System.Drawing.Point(184, 22);
            this.Version.Name = "Version";
            this.Version.Size = new System.Drawing.Size(10, 13);
            this.Version.TabIndex = 3;
            this.Version.Text = "-";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 22);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(45, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "Version:";
            // 
            // StartLoad
            // 
            this.StartLoad.AutoSize = true;
            this.StartLoad.Location = new System.Drawing.Point(184, 129);
            this.StartLoad.Name = "StartLoad";
            this.StartLoad.Size = new System.Drawing.Size(10, 13);
            this.StartLoad.TabIndex = 7;
            this.StartLoad.Text = "-";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 129);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(59, 13);
            this.label5.TabIndex = 6;
            this.label5.Text = "Start Load:";
            // 
            // Comments
            // 
            this.Comments.AutoSize = true;
            this.Comments.Location = new System.Drawing.Point(184, 35);
            this.Comments.Name = "Comments";
            this.Comments.Size = new System.Drawing.Size(10, 13);
            this.Comments.TabIndex = 5;
            this.Comments.Text = "-";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(12, 35);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(59, 13);
            this.label7.TabIndex = 4;
            this.label7.Text = "Comments:";
            // 
            // ScratchRate
            // 
            this.ScratchRate.AutoSize = true;
            this.ScratchRate.Location = new System.Drawing.Point(184, 194);
            this.ScratchRate.Name = "ScratchRate";
            this.ScratchRate.Size = new System.Drawing.Size(10, 13);
            this.ScratchRate.TabIndex = 15;
            this.ScratchRate.Text = "-";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(12, 194);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(108, 13);
            this.label9.TabIndex = 14;
            this.label9.Text = "Scratch Rate (mm/s):";
            // 
            // ScratchStart
            // 
            this.ScratchStart.AutoSize = true;
            this.ScratchStart.Location = new System.Drawing.Point(184, 181);
            this.ScratchStart.Name = "ScratchStart";
            this.ScratchStart.Size = new System.Drawing.Size(10, 13);
            this.ScratchStart.TabIndex = 13;
            this.ScratchStart.Text = "-";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(12, 181);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(72, 13);
            this.label11.TabIndex = 12;
            this.label11.Text = "Scratch Start:";
            // 
            // MHC
            // 
            this.MHC.AutoSize = true;
            this.MHC.Location = new System.Drawing.Point(184, 155);
            this.MHC.Name = "MHC";
            this.MHC.Size = new System.Drawing.Size(10, 13);
            this.MHC.TabIndex = 11;
            this.MHC.Text = "-";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(12, 155);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(34, 13);
            this.label13.TabIndex = 10;
            this.label13.Text = "MHC:";
            // 
            // EndLoad
            // 
            this.EndLoad.AutoSize = true;
            this.EndLoad.Location = new System.Drawing.Point(184, 142);
            this.EndLoad.Name = "EndLoad";
            this.EndLoad.Size = new System.Drawing.Size(10, 13);
            this.EndLoad.TabIndex = 9;
            this.EndLoad.Text = "-";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(12, 142);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(56, 13);
            this.label15.TabIndex = 8;
            this.label15.Text = "End Load:";
            // 
            // XPTare
            // 
            this.XPTare.AutoSize = true;
            this.XPTare.Location = new System.Drawing.Point(184, 285);
            this.XPTare.Name = "XPTare";
            this.XPTare.Size = new System.Drawing.Size(10, 13);
            this.XPTare.TabIndex = 29;
            this.XPTare.Text = "-";
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(12, 285);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(112, 13);
            this.label19.TabIndex = 28;
            this.label19.Text = "X Position Tare Value:";
            // 
            // ZPTare
            // 
            this.ZPTare.AutoSize = true;
            this.ZPTare.Location = new System.Drawing.Point(184, 272);
            this.ZPTare.Name = "ZPTare";
            this.ZPTare.Size = new System.Drawing.Size(10, 13);
            this.ZPTare.TabIndex = 27;
            this.ZPTare.Text = "-";
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(12, 272);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(104, 13);
            this.label21.TabIndex = 26;
            this.label21.Text = "Z Depth Tare Value:";
            // 
            // ZTare
            // 
            this.ZTare.AutoSize = true;
            this.ZTare.Location = new System.Drawing.Point(184, 259);
            this.ZTare.Name = "ZTare";
            this.ZTare.Size = new System.Drawing.Size(10, 13);
            this.ZTare.TabIndex = 25;
            this.ZTare.Text = "-";
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(12, 259);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(99, 13);
            this.label23.TabIndex = 24;
            this.label23.Text = "Z Load Tare Value:";
            // 
            // XTare
            // 
            this.XTare.AutoSize = true;
            this.XTare.Location = new System.Drawing.Point(184, 246);
            this.XTare.Name = "XTare";
            this.XTare.Size = new System.Drawing.Size(10, 13);
            this.XTare.TabIndex = 23;
            this.XTare.Text = "-";
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Location = new System.Drawing.Point(12, 246);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(99, 13);
            this.label25.TabIndex = 22;
            this.label25.Text = "X Load Tare Value:";
            // 
            // DataCaptureRate
            // 
            this.DataCaptureRate.AutoSize = true;
            this.DataCaptureRate.Location = new System.Drawing.Point(184, 233);
            this.DataCaptureRate.Name = "DataCaptureRate";
            this.DataCaptureRate.Size = new System.Drawing.Size(10, 13);
            this.DataCaptureRate.TabIndex = 21;
            this.DataCaptureRate.Text = "-";
            // 
            // label27
            // 
            this.label27.AutoSize = true;
            this.label27.Location = new System.Drawing.Point(12, 233);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(156, 13);
            this.label27.TabIndex = 20;
            this.label27.Text = "Data Capture Rate (samples/s):";
            // 
            // LeadIn
            // 
            this.LeadIn.AutoSize = true;
            this.LeadIn.Location = new System.Drawing.Point(184, 220);
            this.LeadIn.Name = "LeadIn";
            this.LeadIn.Size = new System.Drawing.Size(10, 13);
            this.LeadIn.TabIndex = 19;
            this.LeadIn.Text = "-";
            // 
            // label29
            // 
            this.label29.AutoSize = true;
            this.label29.Location = new System.Drawing.Point(12, 220);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(68, 13);
            this.label29.TabIndex = 18;
            this.label29.Text = "Lead In (ms):";
            // 
            // ScratchLength
            // 
            this.ScratchLength.AutoSize = true;
            this.ScratchLength.Location = new System.Drawing.Point(184, 207);
            this.ScratchLength.Name = "ScratchLength";
            this.ScratchLength.Size = new System.Drawing.Size(10, 13);
            this.ScratchLength.TabIndex = 17;
            this.ScratchLength.Text = "-";
            // 
            // label31
            // 
            this.label31.AutoSize = true;
            this.label31.Location = new System.Drawing.Point(12, 207);
            this.label31.Name = "label31";
            this.label31.Size = new System.Drawing.Size(108, 13);
            this.label31.TabIndex = 16;
            this.label31.Text = "Scratch Length (mm):";
            // 
            // TotalDataPoints
            // 
            this.TotalDataPoints.AutoSize = true;
            this.TotalDataPoints.Location = new System.Drawing.Point(184, 168);
            this.TotalDataPoints.Name = "TotalDataPoints";
            this.TotalDataPoints.Size = new System.Drawing.Size(10, 13);
            this.TotalDataPoints.TabIndex = 31;
            this.TotalDataPoints.Text = "-";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 168);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(92, 13);
            this.label4.TabIndex = 30;
            this.label4.Text = "Total Data Points:";
            // 
            // TestInformation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(413, 322);
            this.Controls.Add(this.TotalDataPoints);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.XPTare);
            this.Controls.Add(this.label19);
            this.Controls.Add(this.ZPTare);
            this.Controls.Add(this.label21);
            this.Controls.Add(this.ZTare);
            this.Controls.Add(this.label23);
            this.Controls.Add(this.XTare);
            this.Controls.Add(this.label25);
            this.Controls.Add(this.DataCaptureRate);
            this.Controls.Add(this.label27);
            this.Controls.Add(this.LeadIn);
            this.Controls.Add(this.label29);
            this.Controls.Add(this.ScratchLength);
            this.Controls.Add(this.label31);
            this.Controls.Add(this.ScratchRate);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.ScratchStart);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.MHC);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.EndLoad);
            this.Controls.Add(this.label15);
            this.Controls.Add(this.StartLoad);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.Comments);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.Version);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.TestTime);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "TestInformation";
            this.Text = "Test Information";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label TestTime;
        private System.Windows.Forms.Label Version;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label StartLoad;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label Comments;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label ScratchRate;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label ScratchStart;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label MHC;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label EndLoad;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label XPTare;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label ZPTare;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Label ZTare;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.Label XTare;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.Label DataCaptureRate;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.Label LeadIn;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.Label ScratchLength;
        private System.Windows.Forms.Label label31;
        private System.Windows.Forms.Label TotalDataPoints;
        private System.Windows.Forms.Label label4;
    }
}
