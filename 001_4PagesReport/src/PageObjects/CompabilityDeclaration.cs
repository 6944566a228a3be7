/*
 * Holds the declaration of conformity, front and reverse, as caption/value pairs grouped under
 * four table headings, followed by lists of directives, norms, other norms and other technical
 * solutions. IsCompabilityDeclarationPageVisible is the flag for showing the page.
 */
using System.Collections.Generic;
using _4PagesReport.ElementaryObjects;

namespace _4PagesReport.PageObjects
{
    /// <summary>
    /// The EU declaration of conformity page and its reverse.
    /// </summary>
    public class CompabilityDeclaration
    {
        public bool IsCompabilityDeclarationPageVisible { get; set; }
        public string CompabilityDeclarationHeader { get; set; }
        public string DocumentNumber { get; set; }
        public string FirstTableHeader { get; set; }
        public string KitManufacturerHeader { get; set; }
        public string KitManufacturer { get; set; }
        public string KitManufacturerAddressHeader { get; set; }
        public string KitManufacturerAddress { get; set; }
        public string SecondTableHeader { get; set; }
        public string SwitchgearHeader { get; set; }
        public string Switchgear { get; set; }
        public string QuantityHeader { get; set; }
        /// <summary>
        /// Quantity is the only integer here; all other values are strings, so ratings such as
        /// voltage and current come already formatted.
        /// </summary>
        public int Quantity { get; set; }
        public string CatalogNumberHeader { get; set; }
        public string CatalogNumber { get; set; }
        public string SerianNumberHeader { get; set; }
        public string SerianNumber { get; set; }
        public string RatedVoltageHeader { get; set; }
        public string RatedVoltage { get; set; }
        public string OperatingFrequencyHeader { get; set; }
        public string OperatingFrequency { get; set; }
        public string RatedCurrentHeader { get; set; }
        public string RatedCurrent { get; set; }
        public string IngressProtectionHeader { get; set; }
        public string IngressProtection { get; set; }
        public string ProtectionClassHeader { get; set; }
        public string ProtectionClass { get; set; }
        public string InstalationLocationHeader { get; set; }
        public string InstalationLocation { get; set; }
        public string ThirdTableHeader { get; set; }
        public string DirectiveHeader { get; set; }
        public List<string> DirectiveList { get; set; }
        public string FourthTableHeader { get; set; }
        public string ProductionDateHeader { get; set; }
        public string ProductionDate { get; set; }
        /// <summary>
        /// PlaceAndDateIssueHeader and PersonSignatureHeader are captions with no value property in
        /// this class.
        /// </summary>
        public string PlaceAndDateIssueHeader { get; set; }
        public string PersonSignatureHeader { get; set; }
        /// <summary>
        /// The properties from here on belong to the reverse: its first table heading, then the
        /// norms table with the NumberHeader and TitleHeader column captions over NormsList.
        /// </summary>
        public string FirstTableHeaderRevers { get; set; }
        public string NormsTableHeader { get; set; }
        public string NumberHeader { get; set; }
        public string TitleHeader { get; set; }
        /// <summary>
        /// Each Norm pairs a number with a title, matching those two columns; OtherNormsList below
        /// uses the same shape.
        /// </summary>
        public List<Norm> NormsList { get; set; }
        public string OtherNormsTableHeader { get; set; }
        public List<Norm> OtherNormsList { get; set; }
        public string OtherTechnicalSolutionsHeader { get; set; }
        public List<string> OtherTechnicalSolutionsList { get; set; }
        /// <summary>
        /// OtherDocumentsHeader is a caption with no list after it in this class.
        /// </summary>
        public string OtherDocumentsHeader { get; set; }
    }
}
