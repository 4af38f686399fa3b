/*
 * Shows text in a window filled by one multiline text box; message reads and writes that box's
 * text.
 */
using System.Windows.Forms;
using autodeploy.Properties;

namespace autodeploy.Forms
{
    public partial class FormMessage : Form
    {
        public string message {
            get { return _txtMessage.Text; }
            set { _txtMessage.Text = value; }
        
        }
        public FormMessage()
        {
            InitializeComponent();
        }
    }
}
