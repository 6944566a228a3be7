/*
 * Model classes for a table of fitting and valve rows that LIFEcadDatabase reads from and writes
 * to XML through XmlSerializer. EquivalenstLengths is the root object and only wraps the list of
 * rows. Each EquivalentLength row carries identifying text, an angle, and six number-and-colour
 * pairs keyed 100 to 150. All state sits in private fields exposed by plain read/write properties,
 * and those public properties are what XmlSerializer reads and writes.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DataStructure
{
    /// <summary>
    /// Root type given to XmlSerializer in LIFEcadDatabase, so renaming the class changes the root
    /// element name the stored file is expected to have.
    /// </summary>
    public class EquivalenstLengths
    {

        /// <summary>
        /// No initializer: the list is null on a new instance until deserialization or the setter
        /// fills it, so callers must check before iterating.
        /// </summary>
        private List<EquivalentLength> equivalentLengthList;

        public List<EquivalentLength> EquivalentLengthList
        {
            get { return equivalentLengthList; }
            set { equivalentLengthList = value; }
        }
    }

    /// <summary>
    /// One row of the table; its implicit public parameterless constructor is what XmlSerializer
    /// needs to create rows while reading.
    /// </summary>
    public class EquivalentLength
    {
        private int id;
        private int groupID;
        private string standard;
        private string fittingsAndValves;
        private string name;
        private int angle;
        private string dwg;
        private string nominalDiameter;
        /// <summary>
        /// The six double/int pairs share a suffix from 100 to 150 in steps of 10, and each half
        /// has its own property, so adding a step means adding a field and a property for both
        /// halves.
        /// </summary>
        private double equivalentForCValue100;
        private int colorC100;
        private double equivalentForCValue110;
        private int colorC110;
        private double equivalentForCValue120;
        private int colorC120;
        private double equivalentForCValue130;
        private int colorC130;
        private double equivalentForCValue140;
        private int colorC140;
        private double equivalentForCValue150;
        private int colorC150;

        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        public int GroupID
        {
            get { return groupID; }
            set { groupID = value; }
        }

        public string Standard
        {
            get { return standard; }
            set { standard = value; }
        }

        public string FittingsAndValves
        {
            get { return fittingsAndValves; }
            set { fittingsAndValves = value; }
        }

      

        public int Angle
        {
            get { return angle; }
            set { angle = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Dwg
        {
            get { return dwg; }
            set { dwg = value; }
        }

        public string NominalDiameter
        {
            get { return nominalDiameter; }
            set { nominalDiameter = value; }
        }

        public double EquivalentForCValue100
        {
            get { return equivalentForCValue100; }
            set { equivalentForCValue100 = value; }
        }

        public int ColorC100
        {
            get { return colorC100; }
            set { colorC100 = value; }
        }

        public double EquivalentForCValue110
        {
            get { return equivalentForCValue110; }
            set { equivalentForCValue110 = value; }
        }

        public int ColorC110
        {
            get { return colorC110; }
            set { colorC110 = value; }
        }

        public double EquivalentForCValue120
        {
            get { return equivalentForCValue120; }
            set { equivalentForCValue120 = value; }
        }

        public int ColorC120
        {
            get { return colorC120; }
            set { colorC120 = value; }
        }

        public double EquivalentForCValue130
        {
            get { return equivalentForCValue130; }
            set { equivalentForCValue130 = value; }
        }

        public int ColorC130
        {
            get { return colorC130; }
            set { colorC130 = value; }
        }

        public double EquivalentForCValue140
        {
            get { return equivalentForCValue140; }
            set { equivalentForCValue140 = value; }
        }

        public int ColorC140
        {
            get { return colorC140; }
            set { colorC140 = value; }
        }

        public double EquivalentForCValue150
        {
            get { return equivalentForCValue150; }
            set { equivalentForCValue150 = value; }
        }

        public int ColorC150
        {
            get { return colorC150; }
            set { colorC150 = value; }
        }
    }
}
