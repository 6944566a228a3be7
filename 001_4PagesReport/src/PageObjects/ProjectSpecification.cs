/*
 * Holds the project specification table: four column captions, a page heading and
 * DevicesInstanceList, whose rows each give a device (catalogue number, name, power loss) and its
 * quantity.
 */
using System.Collections.Generic;
using _4PagesReport.ElementaryObjects;

namespace _4PagesReport.PageObjects
{
    /// <summary>
    /// The project specification page: the devices and their quantities.
    /// </summary>
    public class ProjectSpecification
    {
        public string CatalogNumberHeader { get; set; }
        public string DeviceNameHeader { get; set; }
        public string PowerLossHeader { get; set; }
        public string QuantityHeader { get; set; }
        public string ProjectSpecificationHeader { get; set; }
        public List<DeviceIstance> DevicesInstanceList { get; set; }
    }
}
