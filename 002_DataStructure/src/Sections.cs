using System.Collections.Generic;

namespace DataStructure
{
    /// <summary>
    /// The section list starts empty, not null.
    /// </summary>
    public class Sections
    {
        private List<Section> sectionList = new List<Section>();

        public List<Section> SectionList
        {
            get { return sectionList; }
            set { sectionList = value; }
        }
    }
}
