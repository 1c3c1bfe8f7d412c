/*
 * Displays the string placed in res before the form is shown.
 */
using BrireRa;

namespace RaltaRo
{
    public partial class frmResult : Form
    {

        public String res { get; set; }
        public frmResult()
        {
            InitializeComponent();
        }

        private void frmResult_Load(object sender, EventArgs e)
        {
            // Copied once at load only.
            txtEsito.Text = res;
        }
    }
}
