/*
 * The caller's part for the libraries: one short verb per kind of call, each going through the
 * library as its caller does (COM interfaces for the COM-visible parts, the ERP's calls for the
 * extensions). Run with: mono Example.exe VERB ARGS...
 */
using System;
using System.Collections.Generic;

namespace Example
{
    internal static partial class Program
    {
        private static readonly Dictionary<string, Func<string[], int>> Verbs = new Dictionary<string, Func<string[], int>>();

        private static int Main(string[] args)
        {
            RegisterVerbs();
            if (args.Length == 0 || !Verbs.TryGetValue(args[0], out var verb))
            {
                Console.Error.WriteLine("usage: Example.exe VERB ARGS... ; verbs: " + string.Join(", ", Verbs.Keys));
                return 2;
            }

            try
            {
                return verb(args);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.GetType().Name + ": " + ex.Message);
                return 1;
            }
        }

        private static void RegisterVerbs()
        {
            Verbs["log"] = Log;
            Verbs["cleanup"] = Cleanup;
            Verbs["mail"] = Mail;
            Verbs["mailxml"] = MailXml;
            Verbs["qr"] = Qr;
            Verbs["vat"] = Vat;
            Verbs["stock"] = Stock;
            Verbs["peppol"] = Peppol;
            Verbs["event"] = Event;
            Verbs["image"] = Image;
            Verbs["clipboard"] = Clipboard;
            Verbs["edi"] = Edi;
            Verbs["crud"] = Crud;
        }
    }
}
