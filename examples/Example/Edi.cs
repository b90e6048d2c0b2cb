/*
 * Verb for the GalreVik extensions and the DFEdi connector: the ERP's part, from the core
 * stand-in's data file.
 */
using System;
using System.IO;
using System.Linq;
using SOLRELIO.GalreVik.Core;
using SOLRELIO.GalreVik.Extensions;

namespace Example
{
    internal static partial class Program
    {
        // edi DATAFILE TIERSALIAS Client|Fournisseur DOCNUMBER... [PDF]
        private static int Edi(string[] args)
        {
            var context = Context.Load(args[1]);
            var tiers = context.Data.Tiers.Single(t => t.Alias == args[2]);
            var typeTiers = (TypeTiersEnum)Enum.Parse(typeof(TypeTiersEnum), args[3]);
            string pdf = args.Last().EndsWith(".pdf", StringComparison.OrdinalIgnoreCase) ? args.Last() : null;

            // The connector named by the record's Connecteur lies beside this program.
            using (var sender = EdiSender.Create(tiers, typeTiers, context, AppDomain.CurrentDomain.BaseDirectory))
            {
                foreach (var number in args.Skip(4).Where(a => a != pdf))
                    sender.AddDoc(context.Data.Documents.Single(d => d.NumDoc == int.Parse(number)), pdf);
                sender.Commit();

                // Dispose deletes the file, so it is shown now.
                var file = new DirectoryInfo(((EdiSender)sender).GetGalrevikTempDir()).GetFiles("DFEDI-*.xml")
                    .OrderBy(f => f.LastWriteTimeUtc).Last().FullName;
                Console.WriteLine(file);
                Console.WriteLine(File.ReadAllText(file));

                sender.Send($"EDI {tiers.Nom}", $"<p>Documents {string.Join(", ", args.Skip(4).Where(a => a != pdf))}</p>");
                Console.WriteLine("sent");
            }

            return 0;
        }
    }
}
