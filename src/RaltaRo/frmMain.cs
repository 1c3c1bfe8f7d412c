/*
 * Gates the tools window behind a password typed on this form; a match opens frmTools modally.
 */
using System.Data.Odbc;
using BrireRa;
using RaltaRo.Properties;

namespace RaltaRo
{
    public partial class frmMain : Form
    {
        public frmMain()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Exact, case-sensitive comparison; a wrong or empty entry does nothing and shows no
            // message.
            if (txtPassword.Text == "<PASSWORD>")
            {
                frmTools f = new frmTools();
                // Blocks until the tools window closes, which is then disposed.
                f.ShowDialog();
                f.Dispose();
            }
        }

        private void frmMain_Load(object sender, EventArgs e)
        {

        }
    }
}
