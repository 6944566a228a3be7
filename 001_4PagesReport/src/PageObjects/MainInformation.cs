/*
 * Gathers the main information page: the company logo as an iTextSharp image, the owner, customer,
 * delivery, project and comment blocks, the document details, a signature caption and an attention
 * text.
 */
using iTextSharp.text;
using _4PagesReport.ElementaryObjects;

namespace _4PagesReport.PageObjects
{
    /// <summary>
    /// The main information page: logo, contacts, project, comment and document details.
    /// </summary>
    public class MainInformation
    {
        public Image CompanyImage { get; set; }
        public OwnerContactItem Owner { get; set; }
        public CustomerContactItem Client { get; set; }
        public DeliveryAddressItem Delivery { get; set; }
        public ProjectItem Project { get; set; }
        public Comment Comment { get; set; }
        public DetailsItem Details { get; set; }
        public string SignatureHeader { get; set; }
        public string Attention { get; set; }
    }
}
