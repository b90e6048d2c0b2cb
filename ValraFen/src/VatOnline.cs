namespace ValraFen
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Récupère les informations sur une adresse TVA
    /// </summary>
    /// <remarks>
    /// https://vies-api.ec.europa.eu/#/default/check-vat-number-v1-check-vat-number-post
    /// </remarks>
    [ComVisible(true)]
    [Guid("35564F31-0DB6-41EF-855E-94448AB303B0")]
    [ProgId("ValraFen.VatOnline")]
    [ClassInterface(ClassInterfaceType.None)]
    public class VatOnline : IVatOnline
    {
        /// <summary>
        /// Accesseur en lecture sur le code pays ISO (2 lettres)
        /// </summary>
        public string Country { get; private set; }

        /// <summary>
        /// Accesseur en lecture sur le numéro de TVA (sans le code pays)
        /// </summary>
        public string VatNumber { get; private set; }

        /// <summary>
        /// Accesseur en lecture sur le nom du propriétaire de la TVA
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Accesseur en lecture sur l'adresse du propriétaire de la TVA
        /// </summary>
        public string Address { get; private set; }

        /// <summary>
        /// Accesseur en lecture sur le code postal du propriétaire de la TVA
        /// </summary>
        public string ZipCode { get; private set; }

        /// <summary>
        /// Accesseur en lecture sur la ville du propriétaire de la TVA
        /// </summary>
        public string City { get; private set; }

        /// <summary>
        /// Accesseur en lecture sur l'état de la TVA
        /// </summary>
        public bool IsValid { get; private set; }

        /// <summary>
        /// Récupère les informations à partir d'une TVA
        /// </summary>
        /// <param name="country">pays de la TVA</param>
        /// <param name="vatNumber">TVA</param>
        /// <returns>true si la TVA est valide, sinon false</returns>
        public bool Get(string country, string vatNumber)
        {
            // All the lookup work happens in BC.VatOnline. Here the query and the result fields are
            // only copied onto this object.
            ValraFen.BC.VatOnline result = BC.VatOnline.Get(country, vatNumber);
            this.Country = country;
            this.VatNumber = vatNumber;
            this.Name = result.Name;
            this.Address = result.Address;
            this.ZipCode = result.ZipCode;
            this.City = result.City;
            // The return value equals IsValid, so callers can test either one.
            this.IsValid = result.IsValid;
            return this.IsValid;
        }
    }
}
