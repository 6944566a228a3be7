/*
 * Holds application-wide paths and the CAD mode as static state, which Load fills from the
 * executable's appSettings. Load must run before the path getters, because they read dwgPath and
 * imagePath. Several getters prefer per-user copies under the roaming AppData LIFEcad folder over
 * the installed files. VL returns true within 30 days of an AppData folder's creation time.
 * Otherwise it reads an encrypted expiry date from a data file through Crypto.Decrypt and compares
 * it with the current time, storing the company name in Globals along the way.
 */
using DataStructure;
using System;
using System.Configuration;
using System.IO;
using NLog;

namespace LIFEcad
{
    class config
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        public static String appPath = "";
        public static CADMode mode { get; set; }

        public static void Load()
        {
            // Keys are checked in order ImagePath, DwgPath, PdfPath, Mode, and the first missing
            // one throws, so Load stops partway with the earlier fields already set.
            System.Configuration.Configuration config = ConfigurationManager.OpenExeConfiguration(System.Windows.Forms.Application.ExecutablePath);


            appPath = System.Windows.Forms.Application.StartupPath;

            // Values are resolved against the startup folder; if a value is already rooted,
            // Path.Combine returns it unchanged.
            if (config.AppSettings.Settings["ImagePath"] != null)
                imagePath = Path.Combine(appPath, config.AppSettings.Settings["ImagePath"].Value);
            else
                throw new System.Exception("Niepoprawna konfiguracja: ImagePath");

            {
                if (config.AppSettings.Settings["DwgPath"] != null)
                    dwgPath = Path.Combine(appPath, config.AppSettings.Settings["DwgPath"].Value);
                else
                    throw new System.Exception("Niepoprawna konfiguracja: DwgPath");
            }

            {
                var item = config.AppSettings.Settings["PdfPath"];
                if (item != null)
                    pdfPath = Path.Combine(appPath, item.Value);
                else
                    throw new System.Exception("Niepoprawna konfiguracja: PdfPath");
            }

            {
                var item = config.AppSettings.Settings["Mode"];
                if (item != null)
                {
                    try
                    {
                        // Enum.Parse ignores case here and also accepts numeric strings. Any other
                        // unknown name is rethrown with the offending value in the message.
                        mode = (CADMode)Enum.Parse(typeof(CADMode), config.AppSettings.Settings["Mode"].Value, true);
                    }
                    catch
                    {
                        throw new System.Exception(String.Format("Niepoprawna konfiguracja: Mode. Nieznany tryb: '{0}'", item.Value));
                    }
                }
                else
                    throw new System.Exception("Niepoprawna konfiguracja: Mode");
            }

        }

        private static String imagePath;
        //
        //Uzyskuje sciezke do symboli
        //
        internal static string GetDWGPath(string file)
        {
            // A null file returns the installed symbol folder itself.
            if (file == null)
                return dwgPath;
            // A per-user copy under AppData\LIFEcad\symbols wins. Otherwise the path under DwgPath
            // is returned whether or not that file exists.
            if (System.IO.File.Exists(config.GetDWGTempPath(file)))
                return config.GetDWGTempPath(file);

            return Path.Combine(dwgPath, file);
        }

        internal static string GetSprinklersDatabase()
        {

            if (System.IO.File.Exists(config.GetAppTempPath() + "\\Data\\Sprinklers.xml"))
                return config.GetAppTempPath()+"\\Data\\Sprinklers.xml";

            // On first use the installed database is copied to the per-user Data folder. If
            // neither file exists, the per-user path is still returned, so callers must handle a
            // missing file.
            if (System.IO.File.Exists(System.Windows.Forms.Application.StartupPath + "\\Data\\Sprinklers.xml"))
            {
                Directory.CreateDirectory(config.GetAppTempPath() + "\\Data");
                System.IO.File.Copy(appPath + "\\Data\\Sprinklers.xml", config.GetAppTempPath() + "\\Data\\Sprinklers.xml");
            }

            return config.GetAppTempPath() + "\\Data\\Sprinklers.xml";

        }

        private static String dwgPath;
        private static String pdfPath;
        //
        //Uzyskuje sciezke do symboli
        //
        internal static string GetWmfPath(string file)
        {
            // Unlike GetDWGPath, this never looks in the per-user folder.
            if (file == null)
                return dwgPath;

            return Path.Combine(dwgPath, file);
        }
        //
        //Uzyskuje lokalna sciezke do symboli
        //
        internal static string GetDWGTempPath(string file)
        {
            // For null this returns the installed dwgPath, not the per-user symbols folder.
            if (file == null)
                return dwgPath;

            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)+ "\\LIFEcad\\symbols", file);
        }
        internal static string GetAppTempPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "LIFEcad");
        }

        //
        //Uzyskuje sciezke do plikow z symbolami wyswietlaczy
        //
        internal static string GetImagePath(string file)
        {
            // Looks in an image subfolder of ImagePath; for example, ImagePath "res" gives
            // appPath\res\image\file.
            return Path.Combine(imagePath + "\\image", file);
        }

        internal static string GetAppID()
        {
                return "LIFEcad";
        }

        //
        //Plik z danymi np. kodem dostepu
        //
        internal static string GetAppUserDataFile()
        {
            // VL reads the encrypted licence string from the first line of this file and the
            // company name from the second.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "LIFEcad\\data.txt");
        }

        internal static bool VL()
        {
          // If the folder does not exist, GetCreationTime returns a year-1601 time, so the grace
          // check below fails.
          DateTime d = System.IO.File.GetCreationTime(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)+"\\LifeCAD");
          logger.Info("lic: "+d.ToString());

            // Whole days are compared as an absolute value, so a folder created 30 days ago passes
            // and 31 days fails; a future creation time counts the same way.
            TimeSpan t = d.Subtract(DateTime.Now);
          if (Math.Abs(t.Days) < 31)
            return true;

          // Without the data file, the grace period is the only way to return true.
          if (!File.Exists(config.GetAppUserDataFile()))
            return false;

          String ver="";
          
          int counter = 0;
          // Only the first two lines matter. The second is stored in Globals.CompanyName even when
          // validation later fails.
          foreach (String line in File.ReadLines(config.GetAppUserDataFile()))  
          {
            if (counter == 0)
              ver=line;
            if (counter == 1)
              Globals.CompanyName=line;
            counter++;
          }

          // Anything shorter than 5 characters is rejected before decrypting.
          if (ver.Length < 5  )          
            return false;

          string stringToParse = Crypto.Decrypt(ver);
          // The decrypted text must hold at least 10 date characters; Decrypt's empty result on
          // failure also fails this check.
          if (stringToParse.Length < 10)
            return false;

          String sdata = stringToParse.Substring(0, 10);
          String kod = stringToParse.Substring(10, 3);
          try
          {
            // The first 10 characters are parsed under the current culture; an expiry at or after
            // the current time passes.
            DateTime t2 = DateTime.Parse(sdata);
            if (t2 >= DateTime.Now)
              return true;
          }
          catch(Exception ex)
          {
            logger.Error(ex.Message);
          }

          try
          {
            // A second attempt uses the exact yyyyMMdd pattern, and a parse failure here returns
            // false.
            DateTime t2 = DateTime.ParseExact(sdata, "yyyyMMdd", null);
            if (t2 >= DateTime.Now)
              return true;
          }
          catch (Exception ex)
          {
              logger.Error(ex.Message);
              return false;
          }
          
          // A date that parsed but is already past falls through to false.
          return false;
        }
    }
}
