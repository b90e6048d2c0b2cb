namespace ValraFen
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Interface pour récupérer les informations sur une adresse TVA
    /// </summary>
    [ComVisible(true)]
    [Guid("42666F1F-5D48-47CF-94D7-6147B5B60DC9")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IVatOnline
    {
        /// <summary>
        /// Accesseur en lecture sur le code pays ISO (2 lettres)
        /// </summary>
        string Country { get; }

        /// <summary>
        /// Accesseur en lecture sur le numéro de TVA (sans le code pays)
        /// </summary>
        string VatNumber { get; }

        /// <summary>
        /// Accesseur en lecture sur le nom du propriétaire de la TVA
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Accesseur en lecture sur l'adresse du propriétaire de la TVA
        /// </summary>
        string Address { get; }

        /// <summary>
        /// Accesseur en lecture sur le code postal du propriétaire de la TVA
        /// </summary>
        string ZipCode { get; }

        /// <summary>
        /// Accesseur en lecture sur la ville du propriétaire de la TVA
        /// </summary>
        string City { get; }

        /// <summary>
        /// Accesseur en lecture sur l'état de la TVA
        /// </summary>
        bool IsValid { get; }

        /// <summary>
        /// Récupère les informations à partir d'une TVA
        /// </summary>
        /// <param name="country">pays de la TVA</param>
        /// <param name="vatNumber">TVA</param>
        /// <returns>true si la TVA est valide, sinon false</returns>
        bool Get(string country, string vatNumber);
    }
}
