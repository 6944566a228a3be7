namespace _4PagesReport.ElementaryObjects
{
    /// <summary>
    /// Up to five norms of the type label plate, each with a flag telling whether it is met.
    /// </summary>
    public class TypeLabelNorms
    {
        public string NormName1 { get; set; }
        public bool IsFulFillNorm1 { get; set; }
        public string NormName2 { get; set; }
        public bool IsFulFillNorm2 { get; set; }
        public string NormName3 { get; set; }
        public bool IsFulFillNorm3 { get; set; }
        public string NormName4 { get; set; }
        public bool IsFulFillNorm4 { get; set; }
        public string NormName5 { get; set; }
        public bool IsFulFillNorm5 { get; set; }
    }
}
