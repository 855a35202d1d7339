using System.Windows.Forms;

namespace ScratchDataViewer
{
    /// <summary>
    /// The header values of a recording; the viewer fills the public value labels.
    /// </summary>
    public partial class ScratchProperties : Form
    {
        public ScratchProperties()
        {
            InitializeComponent();
        }
    }
}
