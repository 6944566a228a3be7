/*
 * Shows a small dark dialog with a name field and a K factor field. On save it checks both, adds a
 * sprinkler with an Id one above the highest and with the given standard and type to the shared
 * catalogue, serializes the catalogue and closes with OK; cancelling leaves the catalogue
 * unchanged.
 */
using DataStructure;
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace LIFEcad
{
    /// <summary>
    /// Adds a user's sprinkler (name and K factor) to the sprinkler catalogue and saves the
    /// catalogue. standard and sprinklerType are written into the new entry; the caller's views
    /// are not used.
    /// </summary>
    public class AddSprinkler : Form
    {
        private string standard;
        private string sprinklerType;
        private TextBox textBoxName;
        private TextBox textBoxK;

        public AddSprinkler(ref DataView dvSprinklerList, ref DataView dvModelList, string standard, string sprinklerType)
        {
            this.standard = standard;
            this.sprinklerType = sprinklerType;
            textBoxName = new TextBox { Location = new Point(120, 12), Size = new Size(150, 20) };
            textBoxK = new TextBox { Location = new Point(120, 40), Size = new Size(150, 20) };
            // ZAPISZ has no DialogResult, so the form stays open until buttonOK_Click sets OK
            // after a valid entry; ANULUJ closes at once with Cancel.
            Button buttonOK = new Button { Text = "ZAPISZ", Location = new Point(114, 72), Size = new Size(75, 26), FlatStyle = FlatStyle.Flat, ForeColor = Color.White };
            Button buttonCancel = new Button { Text = "ANULUJ", DialogResult = DialogResult.Cancel, Location = new Point(195, 72), Size = new Size(75, 26), FlatStyle = FlatStyle.Flat, ForeColor = Color.White };
            buttonOK.Click += buttonOK_Click;
            Controls.AddRange(new Control[] {
                new Label { Text = "Nazwa:", ForeColor = Color.White, Location = new Point(12, 15), AutoSize = true },
                new Label { Text = "Współczynnik K:", ForeColor = Color.White, Location = new Point(12, 43), AutoSize = true },
                textBoxName, textBoxK, buttonOK, buttonCancel });
            // CancelButton lets Esc press ANULUJ; with no AcceptButton set, Enter does not save.
            CancelButton = buttonCancel;
            BackColor = Color.FromArgb(37, 37, 37);
            ClientSize = new Size(284, 110);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "LIFEcad";
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            double k;
            // Both fields are required: an empty name, or a K that does not parse as a number
            // under the current culture, shows a warning and leaves the dialog open for
            // correction.
            if (textBoxName.Text.Length == 0 || !double.TryParse(textBoxK.Text, out k))
            {
                MessageBox.Show("Wprowadzono nieprawidłową wartość", "LIFEcad", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            Sprinkler sprinkler = new Sprinkler();
            // DefaultIfEmpty(0) gives the first sprinkler of an empty catalogue Id 1; with Ids 3,
            // 7 and 5 the new one gets 8.
            sprinkler.Id = LIFEcadDatabase.SprinklersDB.SprinklerList.Select(s => s.Id).DefaultIfEmpty(0).Max() + 1;
            sprinkler.Name = textBoxName.Text;
            sprinkler.KFactor = k;
            sprinkler.Standard = standard;
            sprinkler.SprinklerType = sprinklerType;
            // The entry is added before the catalogue is serialized, so the saved file already
            // holds it when the dialog reports OK.
            LIFEcadDatabase.SprinklersDB.AddSprinkler(sprinkler);
            LIFEcadDatabase.SerializeSprinklers();
            // Setting DialogResult closes the modal dialog and hands OK back to the caller.
            DialogResult = DialogResult.OK;
        }
    }
}
