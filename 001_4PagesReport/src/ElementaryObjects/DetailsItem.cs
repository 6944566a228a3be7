using System;

namespace _4PagesReport.ElementaryObjects
{
    /// <summary>
    /// Document details of the main information page. PageCounter stays empty until the generator has counted the pages of its first pass.
    /// </summary>
    public class DetailsItem
    {
        public string CreateTimeStampHeader { get; set; }
        public DateTime CreateTimeStamp { get; set; }
        public string SerialNumberHeader { get; set; }
        public string SerialNumber { get; set; }
        public string DrawingNumberHeader { get; set; }
        public string DrawingNumber { get; set; }
        public string SwitchgearHeader { get; set; }
        public string SwitchgearName { get; set; }
        public string PageCounterHeader { get; set; }
        public string PageCounter { get; set; }
        public string VerificationProtocolHeader { get; set; }
        public string VerificationProtocol { get; set; }
        public string DeclarationHeader { get; set; }
        public string Declaration { get; set; }
        public string MechanicalyVerifiedHeader { get; set; }
        public string ElectricallyVerifiedHeader { get; set; }
    }
}
