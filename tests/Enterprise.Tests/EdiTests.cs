/*
 * Drives the DFEdi connector through EdiSender.Create, the way the ERP does, against an in-memory
 * database holding a client, a supplier, a delivery party, two articles and one invoice. Each test
 * gives a sender the document with AddDoc, then calls Commit and Send, and checks what arrives: an
 * XML file in a per-test directory, an FTP upload or a captured mail. Commit leaves a DFEDI-*.xml
 * file under the GalreVik temp folder, Send delivers it, and disposing the sender deletes that
 * staged copy. Tests that change the client's record do so before Create.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using SOLRELIO.GalreVik.Core;
using SOLRELIO.GalreVik.Core.LocalSettings;
using SOLRELIO.GalreVik.Extensions;
using SOLRELIO.GalreVik.Extensions.DFEdiConnector;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>The DFEdi connector, created and driven as the ERP does.</summary>
    public class EdiTests : IDisposable
    {
        /// <summary>
        /// Both tiers records name this assembly. Create resolves it against the base directory, as
        /// the missing-file message in the first test shows.
        /// </summary>
        private const string Connector = "SOLRELIO.GalreVik.Extensions.DFEdiConnector.dll";
        /// <summary>
        /// This is the WinDir target that the client and supplier records point to, so every export
        /// lands here.
        /// </summary>
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "edi-" + Guid.NewGuid().ToString("N"))).FullName;
        private readonly Context _context;
        private readonly Tiers _client;
        private readonly Tiers _supplier;
        private readonly Document _document;

        public EdiTests()
        {
            // The rate 21.5 reappears unchanged as Vat/Rate on the exported lines.
            var vat = new Tva { Code = "21", Taux = 21.5m, Comportement = "N", Portee = "BE" };
            // EnvEdiSupId is written as Supplier/SupplierId in client exports. NumTva and the BE
            // VAT country feed the Customer party.
            _client = new Tiers
            {
                Alias = "CLI1", Nom = "Client One", Adresse = "Avenue Louise 10", CodePostal = "1050", Localite = "Bruxelles",
                Pays = new Pays { Code = "BE" }, AssujettiTva = true, PaysTva = new PaysTva { CodePays = "BE" }, NumTva = "0123456749",
                Client = new Client { Connecteur = Connector, EnvDfediMode = EnvEdocMode.WinDir, EnvEdiAddress = _dir, EnvEdiSupId = "SUP-1" }
            };
            // EnvEdiCusId is written as Customer/CustomerId at the root of supplier exports.
            _supplier = new Tiers
            {
                Alias = "FOU1", Nom = "Supplier One",
                Fournisseur = new Fournisseur { Connecteur = Connector, EnvDfediMode = EnvEdocMode.WinDir, EnvEdiAddress = _dir, EnvEdiCusId = "CUS-9" }
            };
            // Only an alias, a name and a country are set here. The client test expects a
            // DeliveryParty ID for it and no DeliveryAddress element.
            var delivery = new Tiers { Alias = "LIV1", Nom = "Warehouse", Pays = new Pays { Code = "NL" } };
            // Journal V1 and number 42 give DocNumber "V1 42". The two article lines and the
            // CumulTHT subtotal line give two Item lines and one SubTotal line.
            _document = new Document
            {
                Journal = new Journal { Code = "V1", TypeJou = new TypeJou { Code = "FAC", AffectCompta = true } },
                NumDoc = 42, DateDoc = new DateTime(2026, 3, 5), TiersFacAlias = "CLI1", TiersLivAlias = "LIV1",
                Devise = new Devise { Code = "EUR" }, PrcRemise = 2.5m, MontantRemiseGlobaleDev = 3.125m,
                DateEcheance = new DateTime(2026, 4, 4), TotalTaxesDev = 0.5m, TotalHtvaDev = 121.875m, TotalTtcDev = 148.08m,
                Items = new List<DocItem>
                {
                    new DocItem { TypeTot = DocItemTypeTot.Article, Poste = 1, RefArticle = "A100", RefArtFou = "F-A100", Qu = 1.5m, PrixUnitDev = 50m, PrcRemise = 0m, TotalTaxesDev = 0.3m, Tva = vat, Libelle = "Screws" },
                    new DocItem { TypeTot = DocItemTypeTot.Article, Poste = 2, RefArticle = "B200", RefArtFab = "LAB-B", Qu = 2m, PrixUnitDev = 12.5m, PrcRemise = 10m, TotalTaxesDev = 0.2m, Tva = vat, Libelle = "Plugs" },
                    new DocItem { TypeTot = DocItemTypeTot.CumulTHT, Qu = 3.5m, Libelle = "Subtotal" },
                }
            };
            // ParamSoc describes the sending company. The mail settings give only the SMTP host
            // and sender, and the mail test adds the port.
            _context = new Context(new Database
            {
                ParamSoc = new ParamSoc { Denomination = "Example Software SA", CodePays = "BE", AssujettiTva = true, NumTva = "0403170701" },
                LocalSettings = new Settings { Mail = new MailSettings { SmtpServer = "127.0.0.1", SenderMailAddress = "edi@example.com", SenderName = "Example" } },
                Tiers = { _client, _supplier, delivery },
                Articles = { new Article { RefArticle = "A100", RefArtFab = "FAB-A" }, new Article { RefArticle = "B200" } },
                Documents = { _document }
            });
        }

        public void Dispose() => Directory.Delete(_dir, true);

        /// <summary>
        /// The type argument decides whether the Client or the Fournisseur record supplies the
        /// connector, mode and address.
        /// </summary>
        private IEdiSender Create(Tiers tiers, TypeTiersEnum type)
            => EdiSender.Create(tiers, type, _context, AppDomain.CurrentDomain.BaseDirectory);

        /// <summary>Adds the document (with a PDF), commits, and reads the file back.</summary>
        private XElement Export(IEdiSender sender, out string file)
        {
            var pdf = Path.Combine(_dir, "F42.pdf");
            File.WriteAllText(pdf, "%PDF-1.4");
            sender.AddDoc(_document, pdf);
            sender.Commit();
            sender.Send("EDI", "<p>F42</p>");
            // Single fails unless exactly one export file reached the WinDir directory.
            file = Directory.GetFiles(_dir, "DFEDI-*.xml").Single();
            return XDocument.Load(file).Root;
        }

        [Fact]
        public void CreateLoadsTheConnectorNamedByTheRecord()
        {
            using (var sender = Create(_client, TypeTiersEnum.Client))
                Assert.IsType<DFEdiSender>(sender);

            // The name is changed only after the first sender is disposed. Create then fails
            // before any export, with a French message carrying the full path.
            _client.Client.Connecteur = "Missing.dll";
            var error = Assert.Throws<FileNotFoundException>(() => Create(_client, TypeTiersEnum.Client));
            Assert.Equal($"Le fichier {Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Missing.dll")} n'a pas été trouvé", error.Message);
        }

        [Fact]
        public void AClientDocumentIsExportedWithPartiesTotalsLinesAndPdf()
        {
            XElement root;
            using (var sender = Create(_client, TypeTiersEnum.Client))
                root = Export(sender, out _);

            Assert.Equal("CustomerDocuments", root.Name.LocalName);
            Assert.Equal("SUP-1", root.Element("Supplier").Element("SupplierId").Value);
            var document = root.Element("Documents").Element("Document");
            Assert.Equal("CLI1", document.Element("Customer").Element("ID").Value);
            Assert.Equal("BE", document.Element("Customer").Element("VatCountry").Value);
            Assert.Equal("LIV1", document.Element("DeliveryParty").Element("ID").Value);
            // Elements for values the document does not hold are expected to be left out, not
            // written empty.
            Assert.Null(document.Element("DeliveryAddress"));
            Assert.Equal("V1 42", document.Element("DocNumber").Value);
            Assert.Equal("2026-03-05", document.Element("DocDate").Value);
            Assert.Equal("3.125", document.Element("Discount").Element("Amount").Value);
            Assert.Null(document.Element("EarlyPaymentDiscount"));
            Assert.Null(document.Element("PaymentDelay"));
            Assert.Equal("2026-04-04", document.Element("DueDate").Value);
            // The order of the totals is checked too, not only their presence.
            Assert.Equal(new[] { "TaxesAmount", "VatExcAmount", "VatIncAmount" }, document.Element("Totals").Elements().Select(e => e.Name.LocalName).ToArray());
            Assert.Equal("148.08", document.Element("Totals").Element("VatIncAmount").Value);

            var items = document.Element("DocItems").Elements("DocItem").ToArray();
            // CumulTHT maps to SubTotal. The subtotal keeps its quantity 3.5 and label but has no
            // article reference.
            Assert.Equal(new[] { "Item", "Item", "SubTotal" }, items.Select(i => i.Element("DocItemType").Value).ToArray());
            Assert.Equal("A100", items[0].Element("SupArtRef").Value);
            Assert.Equal("FAB-A", items[0].Element("FabArtRef").Value);
            Assert.Equal("1.5", items[0].Element("Quantity").Value);
            Assert.Null(items[0].Element("DiscountPercent"));
            Assert.Equal("0.3", items[0].Element("TaxesTotal").Value);
            Assert.Equal("21.5", items[0].Element("Vat").Element("Rate").Value);
            Assert.Equal("LAB-B", items[1].Element("FabArtRef").Value);
            Assert.Equal("10", items[1].Element("DiscountPercent").Value);
            Assert.Equal("0.2", items[1].Element("TaxesTotal").Value);
            Assert.Equal("3.5", items[2].Element("Quantity").Value);
            Assert.Equal("Subtotal", items[2].Element("Description").Value);

            var pdf = document.Element("Attachments").Element("EmbeddedDocumentObject");
            Assert.Equal("F42.pdf", pdf.Attribute("filename").Value);
            Assert.Equal("%PDF-1.4", System.Text.Encoding.ASCII.GetString(Convert.FromBase64String(pdf.Value)));
        }

        [Fact]
        public void ASupplierDocumentUsesTheSupplierIdsAndReferences()
        {
            XElement root;
            using (var sender = Create(_supplier, TypeTiersEnum.Fournisseur))
                root = Export(sender, out _);

            // A supplier record switches the root to SupplierDocuments, and the line party to
            // Supplier.
            Assert.Equal("SupplierDocuments", root.Name.LocalName);
            Assert.Equal("CUS-9", root.Element("Customer").Element("CustomerId").Value);
            var document = root.Element("Documents").Element("Document");
            Assert.NotNull(document.Element("Supplier"));
            var items = document.Element("DocItems").Elements("DocItem").ToArray();
            // Supplier exports prefer the line's RefArtFou ("F-A100") and fall back to RefArticle
            // ("B200") when it is unset.
            Assert.Equal("F-A100", items[0].Element("SupArtRef").Value);
            Assert.Equal("B200", items[1].Element("SupArtRef").Value);
        }

        [Fact]
        public void DisposeDeletesTheExportedFile()
        {
            string file;
            using (var sender = Create(_client, TypeTiersEnum.Client))
            {
                sender.AddDoc(_document);
                sender.Commit();
                // Commit has already staged the file under the GalreVik temp folder. Files older
                // than a minute are filtered out, so copies left there by other runs are not
                // picked.
                file = Directory.GetFiles(Path.Combine(Path.GetTempPath(), "GalreVik"), "DFEDI-*.xml").Single(f => File.GetLastWriteTime(f) > DateTime.Now.AddMinutes(-1));
                sender.Send("EDI", "x");
            }

            // Dispose removed the staged copy, while the copy sent to the WinDir directory keeps
            // the same name.
            Assert.False(File.Exists(file));
            Assert.True(File.Exists(Path.Combine(_dir, Path.GetFileName(file))));
        }

        [Fact]
        public void TwoSendersOfTheSameMinuteWriteTwoFiles()
        {
            using (var first = Create(_client, TypeTiersEnum.Client))
            using (var second = Create(_client, TypeTiersEnum.Client))
            {
                foreach (var sender in new[] { first, second })
                {
                    sender.AddDoc(_document);
                    sender.Commit();
                    sender.Send("EDI", "x");
                }
            }

            Assert.Equal(2, Directory.GetFiles(_dir, "DFEDI-*.xml").Length);
        }

        [Fact]
        public void SendStoresTheFileOnFtpReplacingOrAppending()
        {
            // The test FTP server accepts only this user and password, and exposes its storage
            // folder so uploads can be read straight from disk.
            using (var ftp = PythonServer.Ftp("edi", "secret"))
            {
                _client.Client.EnvDfediMode = EnvEdocMode.Ftp;
                _client.Client.EnvEdiAddress = $"127.0.0.1:{ftp.Port}";
                _client.Client.EnvEdiUsername = "edi";
                _client.Client.EnvEdiPassword = "secret";
                using (var sender = Create(_client, TypeTiersEnum.Client))
                {
                    sender.AddDoc(_document);
                    sender.Commit();
                    sender.Send("EDI", "x");
                    // Sending twice with the default method still leaves one file holding one
                    // copy, so a repeated upload replaces the stored file.
                    sender.Send("EDI", "x");
                    var stored = Directory.GetFiles(ftp.Dir).Single();
                    var once = File.ReadAllBytes(stored);
                    // The uploaded bytes must equal the staged file of the same name under the
                    // GalreVik temp folder.
                    Assert.Equal(File.ReadAllBytes(Directory.GetFiles(Path.Combine(Path.GetTempPath(), "GalreVik"), Path.GetFileName(stored)).Single()), once);

                    ((EdiSender)sender).FtpSettings.SendingMethod = FtpSendingMethod.Append;
                    // After the cast to EdiSender switches FtpSettings to Append, the third send
                    // adds to the stored file, leaving two back-to-back copies.
                    sender.Send("EDI", "x");
                    Assert.Equal(once.Concat(once).ToArray(), File.ReadAllBytes(stored));
                }

                // With the wrong password the failure comes out of Send as a WebException, raised
                // by the FTP exchange.
                _client.Client.EnvEdiPassword = "wrong";
                using (var sender = Create(_client, TypeTiersEnum.Client))
                {
                    sender.AddDoc(_document);
                    Assert.Throws<WebException>(() => sender.Send("EDI", "x"));
                }
            }
        }

        [Fact]
        public void SendMailsTheFileAndRefusesAnUnknownMode()
        {
            using (var smtp = PythonServer.Smtp())
            {
                _context.LocalSettings.Get().Mail.SmtpPort = smtp.Port;
                _client.Client.EnvDfediMode = EnvEdocMode.Mail;
                _client.Client.EnvEdiAddress = "edi@client.example";
                // This flag is what adds the Disposition-Notification-To header checked below.
                _client.Client.MailAccuseLecture = true;
                using (var sender = Create(_client, TypeTiersEnum.Client))
                {
                    sender.AddDoc(_document);
                    sender.Commit();
                    sender.Send("EDI documents", "<p>F42</p>");
                }

                var mail = smtp.Mails().Single();
                // The recipient's display name is the tiers' Nom, and the address is
                // EnvEdiAddress.
                Assert.Contains("To: \"Client One\" <edi@client.example>", mail);
                Assert.Contains("Subject: EDI documents", mail);
                Assert.Contains("Disposition-Notification-To:", mail);
                // The attachment keeps the staged file name: DFEDI, 12 digits, then 32 lowercase
                // hex digits.
                Assert.Matches("filename=DFEDI-\\d{12}-[0-9a-f]{32}\\.xml", mail);
            }

            // An undefined mode does not stop Create. Only Send refuses it, with a message naming
            // the tiers type, name and alias.
            _client.Client.EnvDfediMode = (EnvEdocMode)99;
            using (var sender = Create(_client, TypeTiersEnum.Client))
            {
                var error = Assert.Throws<ApplicationException>(() => sender.Send("EDI", "x"));
                Assert.Equal("Aucune méthode de transmission n'est définie pour Client Client One, CLI1, vous ne pouvez pas utiliser l'interchange", error.Message);
            }
        }
    }
}
