/*
 * Kinds of document the service is asked to check, send or fetch.
 */
namespace PelvaNix.Models
{
    public enum DocumentType
    {
        Invoice,
        CreditNote,
        InvalidForTest
    }
}
