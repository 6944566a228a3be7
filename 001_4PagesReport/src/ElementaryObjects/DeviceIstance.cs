namespace _4PagesReport.ElementaryObjects
{
    /// <summary>
    /// A device and its quantity: one row of the project specification.
    /// </summary>
    public class DeviceIstance
    {
        public Device Device { get; set; }
        public int ComponentQuantity { get; set; }
    }
}
