using DataStructure;
using System;
using System.IO;
using System.Windows.Forms;

namespace LIFEcad
{
    static class Program
    {
        /// <summary>
        /// Makes the app data folders the program writes into (the licence check dates the trial
        /// from the creation of the reports' one), refuses to open without a licence, then reads
        /// the configuration and the catalogues and opens the project data dialog on a new project.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Directory.CreateDirectory(Path.Combine(configData.GetAppTempPath(), "Data"));
            Directory.CreateDirectory(Path.Combine(configData.GetAppTempPath(), "Projects"));
            Directory.CreateDirectory(Path.GetDirectoryName(configData.GetProjectPDFTempFile()));
            if (!config.VL())
            {
                MessageBox.Show("Brak licencji lub okres próbny minął.", "LIFEcad", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }
            config.Load();
            configData.Load();
            LIFEcadDatabase.LoadData();
            ProjectData projectData = new ProjectData();
            Application.Run(new ProjectDataForm(ref projectData, true));
        }
    }
}
