/*
 * Verb for PelvaNix.Com, through IPeppolClient as a COM caller uses it: Open, then one call.
 */
using System;
using PelvaNix.Com;

namespace Example
{
    internal static partial class Program
    {
        // peppol CERT PASSWORD CLIENTID SECRET SUPPLIERID check REF TYPE | send TYPE FILE | get TYPE ID | supplier ID
        private static int Peppol(string[] args)
        {
            IPeppolClient client = new PeppolClient();
            client.Open(args[1], args[2], args[3], args[4], args[5]);
            PeppolDocType type() => (PeppolDocType)Enum.Parse(typeof(PeppolDocType), args[7]);
            switch (args[6])
            {
                case "check": Print(client.CheckCustomer(args[7], (PeppolDocType)Enum.Parse(typeof(PeppolDocType), args[8]))); break;
                case "send": Print(client.SendDocument(type(), args[8])); break;
                case "get": Print(client.GetDocument(type(), args[8])); break;
                case "supplier":
                    IPeppolSupplierResult supplier = client.GetSupplier(args[7]);
                    Console.WriteLine($"success: {supplier.Success}\nstatus: {((PeppolSupplierResult)supplier).Status}\nerror: {supplier.ErrorText}\nsupplier: {supplier.SupplierId}\nVAT number: {supplier.VatNumber}\nenterprise number: {supplier.EnterpriseNumber}\nnames: {supplier.Names}\nPeppol receiver: {supplier.IsPeppolReceiver}");
                    break;
                default: throw new ArgumentException("unknown peppol call " + args[6]);
            }

            return 0;
        }

        private static void Print(IPeppolResult result)
            => Console.WriteLine($"success: {result.Success}\nstatus: {result.DocStatus}\nid: {result.Id}\nerror: {result.ErrorText}");
    }
}
