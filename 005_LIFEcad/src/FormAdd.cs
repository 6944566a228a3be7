using System.Drawing;
using System.Windows.Forms;

namespace LIFEcad
{
    /// <summary>
    /// Asks for one name (a floor, a section). The caller checks the value once the dialog closes
    /// with OK.
    /// </summary>
    public class FormAdd : Form
    {
        private Label labelCaption;
        private TextBox textBoxValue;
        private Button buttonOK;
        private Button buttonCancel;

        /// <summary>
        /// caption is the prompt shown above the field; mode 0, the one the callers use, asks for a
        /// single text value.
        /// </summary>
        public FormAdd(string caption, int mode)
        {
            labelCaption = new Label { Text = caption, ForeColor = Color.White, Location = new Point(12, 12), Size = new Size(260, 20) };
            textBoxValue = new TextBox { Name = "textBoxValue", Location = new Point(12, 36), Size = new Size(260, 20) };
            buttonOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(116, 68), Size = new Size(75, 26) };
            buttonCancel = new Button { Text = "ANULUJ", DialogResult = DialogResult.Cancel, Location = new Point(197, 68), Size = new Size(75, 26) };
            foreach (Button b in new[] { buttonOK, buttonCancel })
            {
                b.FlatStyle = FlatStyle.Flat;
                b.BackColor = Color.FromArgb(55, 55, 55);
                b.ForeColor = Color.White;
            }
            Controls.AddRange(new Control[] { labelCaption, textBoxValue, buttonOK, buttonCancel });
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            BackColor = Color.FromArgb(37, 37, 37);
            ClientSize = new Size(284, 106);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "LIFEcad";
        }

        /// <summary>
        /// The text entered.
        /// </summary>
        public string InputValue_1
        {
            get { return textBoxValue.Text; }
        }
    }
}
