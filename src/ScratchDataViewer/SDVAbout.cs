using System.Windows.Forms;

namespace ScratchDataViewer
{
    /// <summary>
    /// The viewer's name and version.
    /// </summary>
    public partial class SDVAbout : Form
    {
        public SDVAbout()
        {
            InitializeComponent();
            labelVersion.Text = "Version " + typeof(SDVAbout).Assembly.GetName().Version.ToString();
        }
    }
}
