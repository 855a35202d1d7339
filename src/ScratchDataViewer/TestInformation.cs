/*
 * Shows a read-only summary of one ScratchData record in a fixed tool window. The constructor
 * builds the designer labels and hooks Escape to close the window, then copies each field into its
 * value label.
 */
using System;
using System.Windows.Forms;

namespace ScratchDataViewer
{
    public partial class TestInformation : Form
    {
        public TestInformation(ScratchData sd)
        {
            InitializeComponent();
            SetKeyPressHandler();
            TestTime.Text = sd.TimeOfTest;
            Version.Text = sd.Version.ToString();
            Comments.Text = sd.Comments;
            StartLoad.Text = sd.StartLoad.ToString();
            EndLoad.Text = sd.EndLoad.ToString();
            MHC.Text = sd.MHC.ToString();
            ScratchStart.Text = sd.ScratchStart.ToString();
            // The point count is not a stored field; it comes from the number of XLoad samples.
            TotalDataPoints.Text = sd.XLoad.Count.ToString();
            ScratchRate.Text = sd.Velocity.ToString();
            ScratchLength.Text = sd.Length.ToString();
            LeadIn.Text = sd.LeadIn.ToString();
            DataCaptureRate.Text = sd.CaptureRate.ToString();
            // Tare indices follow the captions: 0 X load, 1 Z load, 2 X position, 3 Z depth, so
            // Tare needs at least four entries. "0.000" rounds to three decimals, for example
            // 1.23456 shows as 1.235.
            XTare.Text = string.Format("{0:0.000}", sd.Tare[0]);
            ZTare.Text = string.Format("{0:0.000}", sd.Tare[1]);
            XPTare.Text = string.Format("{0:0.000}", sd.Tare[2]);
            ZPTare.Text = string.Format("{0:0.000}", sd.Tare[3]);
        }

        public void SetKeyPressHandler()
        {
            KeyPress += TestInformation_KeyPress;
        }

        private void TestInformation_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Character code 27 is Escape.
            if (e.KeyChar == 27)
            {
                Close();
            }
        }


    }
}
