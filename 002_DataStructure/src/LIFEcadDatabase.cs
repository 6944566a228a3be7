/*
 * Keeps the program's reference tables as static in-memory objects and moves them between those
 * objects and XML files in the per-user folder. Each table field starts as a new instance rather
 * than null. LoadData replaces every table whose file exists by deserializing it, and each
 * Serialize method writes one table back. Both directions get their paths from the configData
 * Get*File methods, which on first use copy the file shipped beside the program into the per-user
 * folder.
 */
using System;
using System.Xml.Serialization;


using System.Windows.Forms;
using System.IO;
using NLog;

namespace DataStructure
{
    public static class LIFEcadDatabase
    {
        /// <summary>
        /// NLog logger for this class; the Serialize methods report failures through it instead of
        /// throwing.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();
        private static Sprinklers sprinklersDB = new Sprinklers();

        /// <summary>
        /// The setters replace the whole shared instance, so code holding a reference to the old
        /// object keeps seeing old data after LoadData runs.
        /// </summary>
        public static Sprinklers SprinklersDB
        {
            get { return sprinklersDB; }
            set { sprinklersDB = value; }
        }


        private static SprinklersStartTemperatureList sprinklersStartTemperatureDB = new SprinklersStartTemperatureList();
        public static SprinklersStartTemperatureList SprinklersStartTemperatureDB
        {
            get { return sprinklersStartTemperatureDB; }
            set { sprinklersStartTemperatureDB = value; }
        }

        private static Pipes pipesDB = new Pipes();
        public static Pipes PipesDB
        {
            get { return pipesDB; }
            set { pipesDB = value; }
        }

        private static EquivalenstLengths equivalentLengthDB = new EquivalenstLengths();
        public static EquivalenstLengths EquivalentLengthDB
        {
            get { return equivalentLengthDB; }
            set { equivalentLengthDB = value; }
        }

        private static ExPumps pumpshDB = new ExPumps();
        public static ExPumps PumpsDB
        {
            get { return pumpshDB; }
            set { pumpshDB = value; }
        }

        private static SprinklerDNs sprinklerDNDB = new SprinklerDNs();
        public static SprinklerDNs SprinklerDNDB
        {
            get { return sprinklerDNDB; }
            set { sprinklerDNDB = value; }
        }
        /// <summary>
        /// Reads the tables in a fixed order: sprinklers, pipes, start temperatures, equivalent
        /// lengths, pumps, sprinkler DN. A table whose file is missing keeps its current in-memory
        /// value. Exceptions from a malformed file are not caught here, so they propagate and leave
        /// later tables unread while earlier ones are already replaced.
        /// </summary>
        public static void LoadData()
        {
            // The first call to the path getter may copy the shipped file into the per-user
            // folder, so this existence check and the reader below both see that copy.
            if (File.Exists(configData.GetSprinklersDatabaseFile()))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Sprinklers));
                // The path getter runs a second time here; after any copy above it just returns
                // the per-user path.
                TextReader textReader = new StreamReader(configData.GetSprinklersDatabaseFile());
                
                SprinklersDB = (Sprinklers)serializer.Deserialize(textReader);
                textReader.Close();
            }



            if (File.Exists(configData.GetPipesDatabaseFile()))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Pipes));
                TextReader textReader = new StreamReader(configData.GetPipesDatabaseFile());

                PipesDB = (Pipes)serializer.Deserialize(textReader);
                textReader.Close();
            }



            if (File.Exists(configData.GetSprinklersStartTemperatureDatabaseFile()))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(SprinklersStartTemperatureList));
                TextReader textReader = new StreamReader(configData.GetSprinklersStartTemperatureDatabaseFile());

                SprinklersStartTemperatureDB = (SprinklersStartTemperatureList)serializer.Deserialize(textReader);
                textReader.Close();
            }

            if (File.Exists(configData.GetEquivalentLengthDatabaseFile()))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(EquivalenstLengths));
                TextReader textReader = new StreamReader(configData.GetEquivalentLengthDatabaseFile());
                
                EquivalentLengthDB = (EquivalenstLengths)serializer.Deserialize(textReader);
                textReader.Close();
            }

            if (File.Exists(configData.GetPumpsDatabaseFile()))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ExPumps));
                TextReader textReader = new StreamReader(configData.GetPumpsDatabaseFile());

                PumpsDB = (ExPumps)serializer.Deserialize(textReader);
                textReader.Close();
            }

            if (File.Exists(configData.GetSprinklerDNDatabaseFile()))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(SprinklerDNs));
                TextReader textReader = new StreamReader(configData.GetSprinklerDNDatabaseFile());

                SprinklerDNDB = (SprinklerDNs)serializer.Deserialize(textReader);
                textReader.Close();
            }
        }

        /// <summary>
        /// StreamWriter truncates the file before writing, so a failed write would leave a partial
        /// file. That file is deleted instead, and the next Get*File call re-copies the shipped
        /// file, which drops the user's edits. Exceptions are not rethrown, and the message is
        /// logged, as is any failure of the delete.
        /// </summary>
        public static void SerializeSprinklers()
        {
            try
            {
                XmlSerializer s = new XmlSerializer(typeof(Sprinklers));
                // The path getter may first copy the shipped file into the per-user folder;
                // StreamWriter then overwrites it with the in-memory table.
                using (TextWriter w = new StreamWriter(configData.GetSprinklersDatabaseFile()))
                {
                    // The whole root object is written, so the file is rewritten completely and
                    // nothing is merged with its previous content.
                    s.Serialize(w, SprinklersDB);
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged, not the stack trace, and the caller gets no signal
                // that saving failed.
                logger.Error(ex.Message);
                try
                {
                    // The getter is evaluated before Delete; if the per-user copy does not exist
                    // at that moment, it first copies the shipped file, which Delete then removes.
                    File.Delete(configData.GetSprinklersDatabaseFile());
                }
                catch (Exception e)
                {
                    logger.Error(e.Message);
                }
            }

        }

        public static void SerializeSprinklerDNs()
        {
            try
            {
                XmlSerializer s = new XmlSerializer(typeof(SprinklerDNs));
                using (TextWriter w = new StreamWriter(configData.GetSprinklerDNDatabaseFile()))
                {
                    s.Serialize(w, SprinklerDNDB);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message);
                try
                {
                    File.Delete(configData.GetSprinklerDNDatabaseFile());
                }
                catch (Exception e)
                {
                    logger.Error(e.Message);
                }
            }

        }

        /// <summary>
        /// Writes PipesDB with the same sequence; the pipes path getter copies with overwrite
        /// enabled, unlike the sprinklers one.
        /// </summary>
        public static void SerializePipes()
        {
            try
            {
                XmlSerializer s = new XmlSerializer(typeof(Pipes));
                using (TextWriter w = new StreamWriter(configData.GetPipesDatabaseFile()))
                {
                    s.Serialize(w, PipesDB);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message);
                try
                {
                    File.Delete(configData.GetPipesDatabaseFile());
                }
                catch (Exception e)
                {
                    logger.Error(e.Message);
                }
            }

        }

        /// <summary>
        /// Writes EquivalentLengthDB using the same write, log and delete sequence.
        /// </summary>
        public static void SerializeEquivalentLength()
        {
            try
            {
                XmlSerializer s = new XmlSerializer(typeof(EquivalenstLengths));
                using (TextWriter w = new StreamWriter(configData.GetEquivalentLengthDatabaseFile()))
                {
                    s.Serialize(w, EquivalentLengthDB);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message);
                try
                {
                    File.Delete(configData.GetEquivalentLengthDatabaseFile());
                }
                catch (Exception e)
                {
                    logger.Error(e.Message);
                }
            }
        }

        /// <summary>
        /// Writes PumpsDB, the ExPumps instance, to the pumps file with the same sequence.
        /// </summary>
        public static void SerializePump()
        {
            try
            {
                XmlSerializer s = new XmlSerializer(typeof(ExPumps));
                using (TextWriter w = new StreamWriter(configData.GetPumpsDatabaseFile()))
                {
                    s.Serialize(w, PumpsDB);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message);
                try
                {
                    File.Delete(configData.GetPumpsDatabaseFile());
                }
                catch (Exception e)
                {
                    logger.Error(e.Message);
                }
            }
        }
    }
}
