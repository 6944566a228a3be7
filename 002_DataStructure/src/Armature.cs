/*
 * Holds one catalogue entry of a fitting: a display name, a type, drawing and preview names, and
 * up to five parameter slots. Each slot is a name, a prompt shown to the user, a value and an
 * attribute name. ParmCount says how many slots an entry fills, counted from slot 1. Dn1, Dn2 and
 * Elevation hold numbers next to the string slots. Nothing here derives them from the slot values
 * or checks one against the other.
 */
using System;

namespace DataStructure
{
    public class Armature
    {
        /// <summary>
        /// Id is not unique: Armatures gives a base drawing and its mirrored "_l" variant the same
        /// Id.
        /// </summary>
        private int id;
        private String name;
        private String description;
        private ElemetType eType;
        private double elevation;
        private double dn1;
        private double dn2;
        /// <summary>
        /// Number of filled slots. Nothing here limits it to the five slots that exist, so code
        /// that loops ParmCount times has to stay within slots 1 to 5.
        /// </summary>
        private int parmCount;
        /// <summary>
        /// None of the string fields has an initializer. A slot that an entry never sets reads as
        /// null, not as an empty string.
        /// </summary>
        private String parm1Name;
        private String parm1Prompt;
        private String parm1Val;
        private String parm1AttName;
        private String parm2Name;
        private String parm2Prompt;
        private String parm2Val;
        private String parm2AttName;
        private String parm3Name;
        private String parm3Prompt;
        private String parm3Val;
        private String parm3AttName;
        private String parm4Name;
        private String parm4Prompt;
        private String parm4Val;
        private String parm4AttName;
        private String parm5Name;
        private String parm5Prompt;
        private String parm5Val;
        private String parm5AttName;

        /// <summary>
        /// Dwg and Png are separate fields. Every entry built in Armatures sets both to the same
        /// name.
        /// </summary>
        private String dwg;
        private String png;

        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        public String Name
        {
            get { return name; }
            set { name = value; }
        }

        public String Description
        {
            get { return description; }
            set { description = value; }
        }

        public double Elevation
        {
            get { return elevation; }
            set { elevation = value; }
        }

        public double Dn1
        {
            get { return dn1; }
            set { dn1 = value; }
        }

        public double Dn2
        {
            get { return dn2; }
            set { dn2 = value; }
        }

        public String Parm1Name
        {
            get { return parm1Name; }
            set { parm1Name = value; }
        }

        public String Parm1Prompt
        {
            get { return parm1Prompt; }
            set { parm1Prompt = value; }
        }

        /// <summary>
        /// Val is the user's answer for the slot, kept as text. It is not parsed into Dn1, Dn2 or
        /// Elevation here.
        /// </summary>
        public String Parm1Val
        {
            get { return parm1Val; }
            set { parm1Val = value; }
        }

        public String Parm2Name
        {
            get { return parm2Name; }
            set { parm2Name = value; }
        }

        public String Parm2Prompt
        {
            get { return parm2Prompt; }
            set { parm2Prompt = value; }
        }

        public String Parm2Val
        {
            get { return parm2Val; }
            set { parm2Val = value; }
        }

        /// <summary>
        /// Parm3Name has no field of its own. It forwards to Parm3Name1, which reads and writes
        /// parm3Name, so setting either property changes what both return.
        /// </summary>
        public String Parm3Name
        {
            get { return Parm3Name1; }
            set { Parm3Name1 = value; }
        }

        public String Parm3Name1
        {
            get { return parm3Name; }
            set { parm3Name = value; }
        }

        public String Parm3Val
        {
            get { return parm3Val; }
            set { parm3Val = value; }
        }

        /// <summary>
        /// The fitting category. Armatures uses it to group entries: for example, reducers and the
        /// pressure-reducing valve both carry Reducer.
        /// </summary>
        public ElemetType EType
        {
            get { return eType; }
            set { eType = value; }
        }

        public string Dwg
        {
            get { return dwg; }
            set { dwg = value; }
        }

        public string Png
        {
            get { return png; }
            set { png = value; }
        }



        public String Parm3Prompt
        {
            get { return parm3Prompt; }
            set { parm3Prompt = value; }
        }


        public String Parm1AttName
        {
            get { return parm1AttName; }
            set { parm1AttName = value; }
        }


        public string Parm2AttName
        {
            get { return parm2AttName; }
            set { parm2AttName = value; }
        }

        public String Parm3AttName
        {
            get { return parm3AttName; }
            set { parm3AttName = value; }
        }

        public String Parm4Name
        {
            get { return parm4Name; }
            set { parm4Name = value; }
        }

        public String Parm4Prompt
        {
            get { return parm4Prompt; }
            set { parm4Prompt = value; }
        }

        public String Parm4Val
        {
            get { return parm4Val; }
            set { parm4Val = value; }
        }

        public String Parm4AttName
        {
            get { return parm4AttName; }
            set { parm4AttName = value; }
        }

        public String Parm5Name
        {
            get { return parm5Name; }
            set { parm5Name = value; }
        }

        public String Parm5Prompt
        {
            get { return parm5Prompt; }
            set { parm5Prompt = value; }
        }

        public String Parm5Val
        {
            get { return parm5Val; }
            set { parm5Val = value; }
        }

        public String Parm5AttName
        {
            get { return parm5AttName; }
            set { parm5AttName = value; }
        }

        /// <summary>
        /// Must match the highest slot number an entry fills. Slots above it stay null on entries
        /// built in Armatures.
        /// </summary>
        public int ParmCount
        {
            get { return parmCount; }
            set { parmCount = value; }
        }

    }
}
