/*
 * Central source of folder paths, file paths and fixed CAD names used across the program, all
 * through static members. Load sets the install-folder paths for symbols and images from
 * Application.StartupPath. Until it runs, GetDWGPath(null) returns null and GetImagePath throws.
 * The database getters return a path in the Data folder under GetAppTempPath, the per-user folder,
 * and when that file is absent but a shipped copy exists in the install Data folder, they copy it
 * over first. Layer names are built from a fixed prefix, a section name and a suffix.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace DataStructure
{
    /// <summary>
    /// Klasa sluzaca do przechowywania konfiguracji programu
    /// </summary>
    public class configData
    {
        /// <summary>
        /// Set by Load along with the two folder paths below; all three stay null until it runs.
        /// </summary>
        static public string appPath;
        static private string imagePath;
        static private string dwgPath;
        static private string pdfPath;
        static string deafultDWGSpriklerFile;

        static CADMode mode { get; set; }

        /// <summary>
        /// Paths are built by appending a backslash and a folder name, so they assume Windows
        /// separators.
        /// </summary>
        static public void Load()
        {
            dwgPath = Application.StartupPath + @"\Symbols";
            imagePath = Application.StartupPath + @"\Image";
            appPath = Application.StartupPath;
        }

        /// <summary>
        /// Looks in the per-user Symbols folder first, then the install Symbols folder, without
        /// checking that the latter exists. Example: "a.dwg" gives the per-user Symbols\a.dwg if it
        /// is present, else &lt;startup&gt;\Symbols\a.dwg. A null file returns the install Symbols
        /// folder itself.
        /// </summary>
        public static string GetDWGPath(string file)
        {
            if (file == null)
                return dwgPath;

            if (File.Exists(GetDWGTempPath(file)))
                return GetDWGTempPath(file);

            return Path.Combine(dwgPath, file);

        }

        public static string GetSourceSectionName()
        {
            return "Source";
        }
        public static string GetErrorLayerName()
        {
            return "LIFEcad_spr_error";
        }
        public static string GetRiserTagBlockName()
        {
            return "LIFEcad_spr_riser_tag";
        }
        public static string GetStartSectionBlockName()
        {
            return "LIFEcad_spr_check_a_valve_f";
        }
        public static string GetBendTagBlockName()
        {
            return "LIFEcad_spr_bend_tag";
        }
        public static string GetBendBlockName()
        {
            return "LIFEcad_spr_bend";
        }
        public static string GetLoopBlockName()
        {
            return "LIFEcad_spr_not_connected";
        }
        public static string GetLongArcBlockName()
        {
            return "LIFEcad_spr_long_turn";
        }
        public static string GetSourceBlockName()
        {
            return "LIFEcad_spr_source_";
        }

        public static string GetBlockTypeAttrib()
        {
            return "BLOCK_TYPE";
        }

        /// <summary>
        /// The copy passes no overwrite flag and relies on the absence check just above. If the
        /// shipped file is also absent, the per-user path is still returned for a file that does
        /// not exist, and LoadData's File.Exists check then skips it.
        /// </summary>
        internal static string GetSprinklersDatabaseFile()
        {
            if (File.Exists(GetAppTempPath() + @"\Data\Sprinklers.xml"))
            {
                return GetAppTempPath() + @"\Data\Sprinklers.xml";
            }
            else if (File.Exists(Application.StartupPath + @"\Data\Sprinklers.xml"))
            {
                File.Copy(Application.StartupPath + @"\Data\Sprinklers.xml", GetAppTempPath() + @"\Data\Sprinklers.xml");
            }

            return GetAppTempPath() + @"\Data\Sprinklers.xml";
        }
        /// <summary>
        /// A non-empty name maps to Projects\&lt;name&gt;.xml under the per-user folder with no
        /// existence check or copy, so "Hall" gives ...\Projects\Hall.xml. Only the empty name
        /// falls back to the shared Data\ProjectData.xml, seeded from the install folder as the
        /// database files are. A null name is not equal to string.Empty, so it takes the first
        /// branch and yields ...\Projects\.xml.
        /// </summary>
        public static string GetProjectDataFile(string projectName)
        {
            if (projectName != string.Empty)
            {
                string projectDataFile = GetAppTempPath() + @"\Projects\" + projectName + @".xml";
                return GetAppTempPath() + @"\Projects\" + projectName + @".xml";
            }
            else if (File.Exists(GetAppTempPath() + @"\Data\ProjectData.xml"))
            {
                return GetAppTempPath() + @"\Data\ProjectData.xml";
            }
            else if (File.Exists(Application.StartupPath + @"\Data\ProjectData.xml"))
            {
                File.Copy(Application.StartupPath + @"\Data\ProjectData.xml", GetAppTempPath() + @"\Data\ProjectData.xml");
            }

            return GetAppTempPath() + @"\Data\ProjectData.xml";
        }


        /// <summary>
        /// Same lookup as the sprinklers file, but the copy passes overwrite set to true.
        /// </summary>
        internal static string GetPipesDatabaseFile()
        {
            if (File.Exists(GetAppTempPath() + @"\Data\Pipes.xml"))
            {
                return GetAppTempPath() + @"\Data\Pipes.xml";
            }
            else if (File.Exists(Application.StartupPath + @"\Data\Pipes.xml"))
            {
                File.Copy(Application.StartupPath + @"\Data\Pipes.xml", GetAppTempPath() + @"\Data\Pipes.xml",true);
            }
            return GetAppTempPath() + @"\Data\Pipes.xml";
        }

        internal static string GetPumpsDatabaseFile()
        {
            if (File.Exists(GetAppTempPath() + @"\Data\Pumps.xml"))
            {
                return GetAppTempPath() + @"\Data\Pumps.xml";
            }
            else if (File.Exists(Application.StartupPath + @"\Data\Pumps.xml"))
            {
                File.Copy(Application.StartupPath + @"\Data\Pumps.xml", GetAppTempPath() + @"\Data\Pumps.xml", true);
            }
            return GetAppTempPath() + @"\Data\Pumps.xml";
        }

        internal static string GetSprinklerDNDatabaseFile()
        {
            if (File.Exists(GetAppTempPath() + @"\Data\SprinklerDN.xml"))
            {
                return GetAppTempPath() + @"\Data\SprinklerDN.xml";
            }
            else if (File.Exists(Application.StartupPath + @"\Data\SprinklerDN.xml"))
            {
                File.Copy(Application.StartupPath + @"\Data\SprinklerDN.xml", GetAppTempPath() + @"\Data\SprinklerDN.xml", true);
            }
            return GetAppTempPath() + @"\Data\SprinklerDN.xml";
            
        }


        /// <summary>
        /// Copies without the overwrite flag, like the sprinklers getter.
        /// </summary>
        internal static string GetSprinklersStartTemperatureDatabaseFile()
        {
            if (File.Exists(GetAppTempPath() + @"\Data\SprinklerStartTemperature.xml"))
            {
                return GetAppTempPath() + @"\Data\SprinklerStartTemperature.xml";
            }
            else if (File.Exists(Application.StartupPath + @"\Data\SprinklerStartTemperature.xml"))
            {
                File.Copy(Application.StartupPath + @"\Data\SprinklerStartTemperature.xml", GetAppTempPath() + @"\Data\SprinklerStartTemperature.xml");
            }

            return GetAppTempPath() + @"\Data\SprinklerStartTemperature.xml";
        }


        internal static string GetEquivalentLengthDatabaseFile()
        {
            if (File.Exists(GetAppTempPath() + @"\Data\EquivalentLength.xml"))
            {
                return GetAppTempPath() + @"\Data\EquivalentLength.xml";
            }
            else if (File.Exists(Application.StartupPath + @"\Data\EquivalentLength.xml"))
            {
                File.Copy(Application.StartupPath + @"\Data\EquivalentLength.xml", GetAppTempPath() + @"\Data\EquivalentLength.xml");
            }
            return GetAppTempPath() + @"\Data\EquivalentLength.xml";
        }

        /// <summary>
        /// Returns a bare file name with no folder.
        /// </summary>
        public static string GetDefaultDWGSprinklerFile()
        {
            return "LIFEcad_spr_0001.dwg";
            
        }

        /// <summary>
        /// Like GetDWGPath without the per-user lookup: it resolves only in the install Symbols
        /// folder, and null returns that folder.
        /// </summary>
        internal static string GetWmfPath(string file)
        {
            if (file == null)
                return dwgPath;

            return Path.Combine(dwgPath, file);
        }

        /// <summary>
        /// Builds a layer name from prefix, section and suffix, so section "A" gives
        /// "LIFEcad_spr_A_rozdzielcze". A null section returns an empty string, while an empty
        /// section gives a name with two adjacent underscores.
        /// </summary>
        public static string GetDistributionPipesLayer(string section)
        {
            if (section == null)
                return string.Empty;

            return "LIFEcad_spr_" + section + "_rozdzielcze";

        }
        /// <summary>
        /// Same pattern as GetDistributionPipesLayer with a different suffix, as are the three
        /// methods below.
        /// </summary>
        public static string GetCollectorsPipesLayer(string section)
        {
            if (section == null)
                return string.Empty;

            return "LIFEcad_spr_" + section + "_kolektory";
        }

        public static string GetSprinklersLayer(string section)
        {
            if (section == null)
                return string.Empty;

            return "LIFEcad_spr_" + section + "_tryskacze";
        }

        public static string GetDescriptionLayer(string section)
        {
            if (section == null)
                return string.Empty;

            return "LIFEcad_spr_" + section + "_opisy";
        }

        public static string GetArmatureLayer(string section)
        {
            if (section == null)
                return string.Empty;

            return "LIFEcad_spr_" + section + "_armatura";
        }

        /// <summary>
        /// Null returns the install Symbols folder, not the per-user one, matching GetDWGPath's
        /// null case.
        /// </summary>
        internal static string GetDWGTempPath(string file)
        {
            if (file == null)
                return dwgPath;

            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\LIFEcad\Symbols", file);
        }
        /// <summary>
        /// Root of all per-user files; the Data and Projects subfolders used above sit under it.
        /// </summary>
        public static string GetAppTempPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "LIFEcad");
        }

        /// <summary>
        /// Path.Combine throws ArgumentNullException if Load has not run or file is null.
        /// </summary>
        public static string GetImagePath(string file)
        {
            return Path.Combine(imagePath, file);
        }

        internal static string GetAppID()
        {
            return "LIFEcad";
        }

        /// <summary>
        /// Returns a fixed path under the user application data folder; it does not create the
        /// folder.
        /// </summary>
        public static string GetProjectPDFTempFile()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\LifeCAD", "Report.pdf");
        }

        public static string GetCalcPDFTempFile()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\LifeCAD", "ReportCalc.pdf");
        }


    }
}
