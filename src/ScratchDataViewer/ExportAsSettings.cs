/*
 * A small dialog that collects an export size in pixels. The constructor clamps the caller's width
 * and height into the spin boxes' range of 1 to 10000. OK closes the form and then passes both
 * values to any subscriber; Cancel only closes it.
 */
using System;
using System.Windows.Forms;

namespace ScratchDataViewer
{
    public delegate void ExportParametersUpdatedHandler(int Width, int Height);

    /// <summary>
    /// Asks for the exported chart's size in pixels; OK raises ExportParametersUpdated with it.
    /// </summary>
    public partial class ExportAsSettings : Form
    {
        public event ExportParametersUpdatedHandler ExportParametersUpdated;

        public ExportAsSettings(int width, int height)
        {
            InitializeComponent();
            // Each value is clamped before it is assigned, because a NumericUpDown rejects values
            // outside its range; 0 becomes 1 and 20000 becomes 10000.
            ExportWidth.Value = Math.Min(ExportWidth.Maximum, Math.Max(ExportWidth.Minimum, width));
            ExportHeight.Value = Math.Min(ExportHeight.Maximum, Math.Max(ExportHeight.Minimum, height));
        }

        private void OK_Click(object sender, EventArgs e)
        {
            Close();
            ExportParametersUpdated?.Invoke((int)ExportWidth.Value, (int)ExportHeight.Value);
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
