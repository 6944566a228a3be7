namespace _4PagesReport.ElementaryObjects
{
    /// <summary>
    /// Contact data of a company or person shown on the report pages.
    /// </summary>
    public class ContactDetails
    {
        public string CompanyName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Address { get; set; }
        public string PostalCode { get; set; }
        public string City { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string NIP { get; set; }

        /// <summary>
        /// Only the city, as it stands before the date in "Warszawa, dnia ...".
        /// </summary>
        public string ToStringCityOnly()
        {
            return City;
        }
    }
}
