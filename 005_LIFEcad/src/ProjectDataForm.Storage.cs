using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using DataStructure;
namespace LIFEcad
{
    public partial class ProjectDataForm : Form
    {
        // Metoda obsługi zmiany liczny barier wewnątrz kurtyny
        private void numericUpDownNumberOfBarriers_ValueChanged(object sender, EventArgs e)
        {
            // With no section selected, SelectedIndex is -1 and indexing the list with it throws.
            // The catch turns that into a warning and saves nothing.
            try
            {
                 //zapisz liczbę barier wewnątrz kurtyny do wybranej sekcji pomieszczenia
                projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].NumberOfBarriers = numericUpDownNumberOfBarriers.Value;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Wprowadzono nieprawidłowe dane, sprawdź konfigurację projektu", "LIFEcad", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Only the message is logged, without the stack trace.
                logger.Error(ex.Message);
            }
        }
        // Metoda obsługi zmiany liczby rzędów barier wewnątrz kurtyny
        private void numericUpDownRowsOfBarriers_ValueChanged(object sender, EventArgs e)
        {
            // As with the barrier count, nothing is saved while no section is selected.
            try
            {
                //zapisz liczbę rzędów barier wewnątrz kurtyny do wybranej sekcji pomieszczenia
                projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].RowsOfBarriers = numericUpDownRowsOfBarriers.Value;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Wprowadzono nieprawidłowe dane, sprawdź konfigurację projektu", "LIFEcad", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                logger.Error(ex.Message);
            }
        }
        // Metoda obsługi zmiany wybranej sekcji magazynowej
        private void comboBoxSection2_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Setting each NumericUpDown's Value raises its ValueChanged handler, which writes the
            // same value back into the newly selected section. A stored value outside a control's
            // Minimum..Maximum throws here, so every control after it keeps the previous section's
            // value.
            try
            {
                // wyświetl uwagi opisujące magazyn
                textBoxStorageComments.Text = projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].StorageComments;
                // wyświetl rodzaj zmagazynowanego materiału
                textBoxTypeOfStoredMaterial.Text = projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].TypeOfStoredMaterial;
                // wyświetl klasyfikację zmagazynowanych materiałów
                textBoxClassificationOfStoredMaterial.Text = projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].ClassificationOfStoredMaterial;
                // wyświetl wysokość magazynowania
                numericUpDownStorageHeight.Value = projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].StorageHeight;
                // wyświetl powierzchnię magazynowania
                numericUpDownStorageArea.Value = projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].StorageArea;
                // wyświetlposzerzenie przejścia pomiędzy składowiskami
                numericUpDownWidthOfPassages.Value = projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].WidthOfPassages;
                // wyświetl odległość od sufitu do górnego poziomu materiału
                numericUpDownDistanceFromTheCeilingUpMaterial.Value = projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].DistanceFromTheCeilingUpMaterial;
                // wyświetl informację o magazynie materiału w stosie
                numericUpDownInStack.Value = projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].InStack;
                // wyświetl informację o magazynie materiału na paletach
                numericUpDownOnPallets.Value = projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].OnPallets;
                // wyświetl informację o magazynie materiału na otwartych regałach
                numericUpDownInOpenShelves.Value = projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].InOpenShelves;
                // wyświetl informację o magazynie materiału na pełnych regałach
                numericUpDownInFullShelves.Value = projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].InFullShelves;
                // wyświetl szerokość regału
                numericUpDownShelfWidth.Value = projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].ShelfWidth;
                // wyświetl szerozkość przerwy między regałem a materiałem składowanym w stosie
                numericUpDownWidthOfBreaks.Value = projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].WidthOfBreaks;
                // wyświetl szerokość przerwy
                numericUpDownSpacingWidth.Value = projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].SpacingWidth;
                // wyświetl liczbę barier wewnatrz kurtyny
                numericUpDownNumberOfBarriers.Value = projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].NumberOfBarriers;
                // wyświetl liczbę rzędów barier wewnatrz kurtyny
                numericUpDownRowsOfBarriers.Value = projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].RowsOfBarriers;
                // wyświetl dane o zaznaczeniu wszystkich niebezpieczeństw 
                checkedListBox1.SetItemChecked(0, projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].p0);
                // Item index i maps to flag pi, so the list needs at least 11 items in this order.
                // Reordering the items changes which flag each box shows.
                checkedListBox1.SetItemChecked(1, projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].p1);
                checkedListBox1.SetItemChecked(2, projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].p2);
                checkedListBox1.SetItemChecked(3, projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].p3);
                checkedListBox1.SetItemChecked(4, projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].p4);
                checkedListBox1.SetItemChecked(5, projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].p5);
                checkedListBox1.SetItemChecked(6, projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].p6);
                checkedListBox1.SetItemChecked(7, projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].p7);
                checkedListBox1.SetItemChecked(8, projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].p8);
                checkedListBox1.SetItemChecked(9, projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].p9);
                checkedListBox1.SetItemChecked(10, projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].p10);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Wprowadzono nieprawidłowe dane, sprawdź konfigurację projektu", "LIFEcad", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                logger.Error(ex.Message);
            }
        }
        /// <summary>
        /// SetItemChecked in the section change raises this event. The handler queues a rewrite of
        /// all flags to run once the check state has changed, so loading a section writes the same
        /// flags back.
        /// </summary>
        private void checkedListBox1_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (IsHandleCreated)
                BeginInvoke(new Action(() => checkedListBox1_SelectedIndexChanged(sender, EventArgs.Empty)));
        }
        /// <summary>
        /// Flags are saved on SelectedIndexChanged rather than ItemCheck, because during ItemCheck
        /// GetItemChecked still returns the state from before the change. All eleven flags are
        /// rewritten together from the list.
        /// </summary>
        private void checkedListBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // If the list has fewer than 11 items, GetItemChecked throws partway through and only
            // the flags before it are saved.
            try
            {
                // zapisz zaznaczenia niebezpieczeństw do wybranej sekcji pomieszczenia
                projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].p0 = checkedListBox1.GetItemChecked(0);
                projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].p1 = checkedListBox1.GetItemChecked(1);
                projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].p2 = checkedListBox1.GetItemChecked(2);
                projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].p3 = checkedListBox1.GetItemChecked(3);
                projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].p4 = checkedListBox1.GetItemChecked(4);
                projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].p5 = checkedListBox1.GetItemChecked(5);
                projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].p6 = checkedListBox1.GetItemChecked(6);
                projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].p7 = checkedListBox1.GetItemChecked(7);
                projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].p8 = checkedListBox1.GetItemChecked(8);
                projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].p9 = checkedListBox1.GetItemChecked(9);
                projectData.SectionItems.SectionList[comboBoxSection2.SelectedIndex].p10 = checkedListBox1.GetItemChecked(10);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Wprowadzono nieprawidłowe dane, sprawdź konfigurację projektu", "LIFEcad", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                logger.Error(ex.Message);
            }

        }

        /// <summary>
        /// Opens the diameter calculation as a modal dialog, so this form waits until the dialog
        /// closes.
        /// </summary>
        private void buttonSprinklerDN_Click(object sender, EventArgs e)
        {
            try
            {
                // uruchom obliczenia warunku minimalnej średnicy wtrysków
                SprinklerDN sprinklerChoose = new SprinklerDN();
                sprinklerChoose.ShowDialog();
            }
            catch (Exception)
            {
                // Unlike the other handlers, this one does not log the exception.
                MessageBox.Show("Wprowadzono nieprawidłową wartość", "LIFEcad", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit Dispose. When called from the
            // finalizer, disposing is false and they must not be touched.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // The base Form releases its own handle and child controls after the components.
            base.Dispose(disposing);
        }

    }
}
