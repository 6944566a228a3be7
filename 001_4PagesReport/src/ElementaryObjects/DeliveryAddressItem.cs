namespace _4PagesReport.ElementaryObjects
{
    /// <summary>
    /// The installation address block of the main information page.
    /// </summary>
    public class DeliveryAddressItem
    {
        public string HeaderName { get; set; }
        public ContactDetails DeliveryAddress { get; set; }
    }
}
