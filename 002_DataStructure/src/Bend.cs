/*
 * Holds one bend: its name, handle, drawing name and type, its diameter both as text and as a
 * number, and its elevation, length and X/Y position. The string fields start as empty strings, so
 * an unset Name, Handle, Dwg or Diameter reads as "". The numbers default to 0. Nothing here keeps
 * the text Diameter and the numeric Dn in step.
 */
using System;

namespace DataStructure
{
    public class Bend
    {
        private String name = "";
        private String handle = "";
        private String dwg = "";
        private String diameter = "";
        private ElemetType eType;
        private double elevation, length, dn, x, y;

        public String Name
        {
            get { return name; }
            set { name = value; }
        }

        public String Handle
        {
            get { return handle; }
            set { handle = value; }
        }

        public String Dwg
        {
            get { return dwg; }
            set { dwg = value; }

        }

        public ElemetType EType
        {
            get { return eType; }
            set { eType = value; }
        }

        /// <summary>
        /// The text form of the diameter. It is independent of Dn, so setting one leaves the other
        /// unchanged.
        /// </summary>
        public String Diameter
        {
            get { return diameter; }
            set { diameter = value; }

        }

        public double Elevation
        {
            get { return elevation; }
            set { elevation = value; }
        }

        public double Length
        {
            get { return length; }
            set { length = value; }
        }

        public double Dn
        {
            get { return dn; }
            set { dn = value; }
        }

        public double X
        {
            get { return x; }
            set { x = value; }
        }

        public double Y
        {
            get { return y; }
            set { y = value; }
        }
    }
}
