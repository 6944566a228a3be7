/*
 * Pipe is a plain record of one pipe size with its standard, material, nominal sizes and
 * diameters, and Pipes wraps a list of them. No member computes or checks anything, so
 * InsideDiameter is stored as given and never derived from OutsideDiameter minus twice
 * MinimumWallThickness.
 */
using System.Collections.Generic;

namespace DataStructure
{
    public class Pipe
    {
        private int id;
        private string standard;
        private string typeOfPipeMaterial;
        /// <summary>
        /// Nominal sizes are kept as strings in both metric and inch form, so they compare as text,
        /// not as numbers.
        /// </summary>
        private string nominalPipeSize;
        private string nominalPipeSizeInch;
        private double outsideDiameter;
        private double minimumWallThickness;
        private double insideDiameter;
        private string technicalStandard;
        private string connectionType;

        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        public string Standard
        {
            get { return standard; }
            set { standard = value; }
        }

        public string TypeOfPipeMaterial
        {
            get { return typeOfPipeMaterial; }
            set { typeOfPipeMaterial = value; }
        }

        public string NominalPipeSize
        {
            get { return nominalPipeSize; }
            set { nominalPipeSize = value; }
        }

        public string NominalPipeSizeInch
        {
            get { return nominalPipeSizeInch; }
            set { nominalPipeSizeInch = value; }
        }

        public double OutsideDiameter
        {
            get { return outsideDiameter; }
            set { outsideDiameter = value; }
        }

        public double MinimumWallThickness
        {
            get { return minimumWallThickness; }
            set { minimumWallThickness = value; }
        }

        public double InsideDiameter
        {
            get { return insideDiameter; }
            set { insideDiameter = value; }
        }

        public string TechnicalStandard
        {
            get { return technicalStandard; }
            set { technicalStandard = value; }
        }

        public string ConnectionType
        {
            get { return connectionType; }
            set { connectionType = value; }
        }
    }

    /// <summary>
    /// Unlike Risers and Sections, this list has no initializer, so PipeList is null until a caller
    /// assigns it and must be assigned before anything is added.
    /// </summary>
    public class Pipes
    {
        private List<Pipe> pipeList;

        public List<Pipe> PipeList
        {
            get { return pipeList; }
            set { pipeList = value; }
        }
    }
}
