using System;
using System.Windows.Forms;

namespace ScratchDataViewer
{
    /// <summary>
    /// Mean normal load of the recording around a position along the scratch, both in mm.
    /// </summary>
    public partial class LookupMean : Form
    {
        private ScratchData data;

        public LookupMean(ref ScratchData data)
        {
            this.data = data;
            InitializeComponent();
        }

        private void Lookup_Click(object sender, EventArgs e)
        {
            MeanLoad.Text = String.Format("{0:0.000}", data.CalculateMeanAtScratchPosition((double)Position.Value, (double)Radius.Value));
        }
    }
}
