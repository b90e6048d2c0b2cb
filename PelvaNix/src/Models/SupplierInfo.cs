/*
 * Flattened supplier details filled by PeppolService.GetSupplierAsync; the string and array
 * members default to empty rather than null.
 */
using System;

namespace PelvaNix.Models
{
    public class SupplierInfo
    {
        public Guid Id { get; set; }
        public string VatNumber { get; set; } = string.Empty;
        public string EnterpriseNumber { get; set; } = string.Empty;
        public string[] Names { get; set; } = Array.Empty<string>();
        public bool IsPeppolReceiver { get; set; }
    }
}
