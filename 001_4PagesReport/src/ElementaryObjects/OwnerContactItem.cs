namespace _4PagesReport.ElementaryObjects
{
    /// <summary>
    /// The report owner's address block.
    /// </summary>
    public class OwnerContactItem
    {
        public ContactDetails OwnerAddress { get; set; }
    }
}
