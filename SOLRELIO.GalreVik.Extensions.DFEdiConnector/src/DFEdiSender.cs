/*
 * Builds one UTF-8 XML file in the temp folder that carries the company's identity, then any
 * number of business documents with their parties, totals, lines and an optional embedded PDF. The
 * constructor opens the file, writes the root element and the company block, and leaves a
 * Documents element open. AddDoc then appends one Document element per call inside it, and
 * CommitWriters closes the open elements and the file. That order must hold: after CommitWriters
 * the writer is null, so a later AddDoc fails. The WriteElement overloads decide which optional
 * values are left out, so empty or zero fields mostly vanish from the output.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using SOLRELIO.GalreVik.Core;
using SOLRELIO.Xml;

namespace SOLRELIO.GalreVik.Extensions.DFEdiConnector
{
    /// <summary>
    /// Generator used to send all admin data and the documents
    /// to DFEdi
    /// </summary>
    public class DFEdiSender : EdiSender
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="tiers">Tiers</param>
        /// <param name="typeTiers">Type of Tiers</param>
        /// <param name="context">Context</param>
        public DFEdiSender(Tiers tiers, TypeTiersEnum typeTiers, Context context)
            : base(tiers, typeTiers, context)
        {
            // Company parameters are read once here and reused for the company block below.
            _paramSoc = Context.ParamSoc.Get();

            // The minute-level timestamp alone could repeat, so a GUID in "N" format (32 hex
            // digits, no hyphens) is appended to keep each export file name distinct.
            FileNames[0] = Path.Combine(GetGalrevikTempDir(), $"DFEDI-{DateTime.Now:yyyyMMddHHmm}-{Guid.NewGuid():N}.xml");

            var settings = new XmlWriterSettings { Indent = true, Encoding = Encoding.UTF8 };
            // The writer stays open across calls; it is owned by this instance until CommitWriters
            // closes it.
            _writer = XmlWriter.Create(FileNames[0], settings);

            _writer.WriteStartDocument();
            _writer.WriteComment($"Created : {DateTime.Now:MM/dd/yyyy hh:mm:ss}");
            // The root names the partner role being addressed: CustomerDocuments when the partner
            // is a client, SupplierDocuments otherwise.
            _writer.WriteStartElement(typeTiers == TypeTiersEnum.Client ? "CustomerDocuments" : "SupplierDocuments");
            _writer.WriteAttributeString("Version", "1.0");

            // The company itself is described under the opposite role: Supplier when sending to a
            // client, Customer when sending to a supplier.
            using (new XmlTag(_writer, typeTiers == TypeTiersEnum.Client ? "Supplier" : "Customer"))
            {
                // The identifier comes from the partner's own EDI settings (the client's or the
                // supplier's), not from the company parameters.
                if (typeTiers == TypeTiersEnum.Client)
                    WriteElement("SupplierId", tiers.Client.EnvEdiSupId, true);
                else
                    WriteElement("CustomerId", tiers.Fournisseur.EnvEdiCusId, true);

                WriteElement("Name", _paramSoc.Denomination, true);
                WriteElement("Address", _paramSoc.Adresse, true);
                WriteElement("ZipCode", _paramSoc.CodePostal, true);
                WriteElement("City", _paramSoc.Localite, true);
                WriteElement("Country", _paramSoc.CodePays, true);

                // Boolean VAT liability is encoded as "1" or "0" text.
                WriteElement("VatStatus", _paramSoc.AssujettiTva ? "1" : "0", true);
                WriteElement("VatCountry", _paramSoc.CodePaysTva, true);
                WriteElement("VatNumber", _paramSoc.NumTva, true);
            }

            // Documents is deliberately left open so AddDoc can append Document elements into it;
            // CommitWriters closes it.
            _writer.WriteStartElement("Documents");
        }

        #endregion

        #region EdiSender

        /// <summary>
        /// Specific DFEdi files
        /// </summary>
        protected override string[] FileNames => _fileNames;

        /// <summary>
        /// Xml writer
        /// </summary>
        private XmlWriter _writer;

        /// <summary>
        /// Files vector
        /// </summary>
        private readonly string[] _fileNames = new string[1];

        /// <summary>
        /// Société parameters
        /// </summary>
        private readonly ParamSoc _paramSoc;
            
        /// <summary>
        /// Terminate the export
        /// </summary>
        protected override void CommitWriters()
        {
            // This first end closes Documents; WriteEndDocument then closes the still-open root
            // element before the file is closed.
            _writer.WriteEndElement();
            _writer.WriteEndDocument();
            _writer.Close();
            _writer = null;            
        }

        /// <summary>
        /// Add the document to the export
        /// </summary>
        /// <param name="document">Document</param>
        /// <param name="pdfFile">Pdf copy of the document</param>
        public override void AddDoc(Document document, string pdfFile)
        {
            // The journal type decides which party is the main one: the billing party when it
            // affects accounting, the delivery party otherwise.
            var affectCompta = document.Journal.TypeJou.AffectCompta;

            using (new XmlTag(_writer, "Document"))
            {
                WriteElement("DocType", document.Journal.TypeJou.Code, true);
                // Written only when set, since it is not mandatory.
                WriteElement("VatIncludedMode", document.ModeTtc, false);

                using (new XmlTag(_writer, TypeTiers == TypeTiersEnum.Client ? "Customer" : "Supplier"))
                {
                    // For example a journal type with AffectCompta false exports TiersLiv here,
                    // and no DeliveryParty block follows.
                    var tiers = affectCompta ? document.TiersFac : document.TiersLiv;
                    WriteElement("ID", tiers.Alias, true);
                    WriteElement("Name", tiers.Nom, true);
                    WriteElement("Address", tiers.Adresse, true);
                    WriteElement("ZipCode", tiers.CodePostal, true);
                    WriteElement("City", tiers.Localite, true);
                    WriteElement("Country", tiers.Pays?.Code, true);
                    WriteElement("VatStatus", tiers.AssujettiTva ? "1" : "0", true);
                    WriteElement("VatCountry", tiers.PaysTva?.CodePays, true);
                    WriteElement("VatNumber", tiers.NumTva, true);
                }

                // A separate DeliveryParty appears only for accounting documents whose delivery
                // party differs from the billing party already written above.
                if (affectCompta && document.TiersLiv != document.TiersFac)
                {
                    using (new XmlTag(_writer, "DeliveryParty"))
                    {
                        var tiers = document.TiersLiv;
                        WriteElement("ID", tiers.Alias, true);
                        WriteElement("Name", tiers.Nom, true);
                        WriteElement("Address", tiers.Adresse, true);
                        WriteElement("ZipCode", tiers.CodePostal, true);
                        WriteElement("City", tiers.Localite, true);
                        WriteElement("Country", tiers.Pays?.Code, true);
                    }
                }

                // A specific delivery address is exported independently of the delivery party,
                // whenever the document has one.
                if (document.AdresseLiv != null)
                {
                    using (new XmlTag(_writer, "DeliveryAddress"))
                    {
                        var address = document.AdresseLiv;
                        WriteElement("Name", address.Nom, true);
                        WriteElement("Address", address.Adresse, true);
                        WriteElement("ZipCode", address.CodePostal, true);
                        WriteElement("City", address.Localite, true);
                        WriteElement("Country", address.Pays?.Code, true);
                    }
                }

                // Journal code and document number are joined by a space, e.g. journal "VEN" and
                // number 42 give "VEN 42".
                WriteElement("DocNumber", $"{document.Journal.Code} {document.NumDoc}", true);
                WriteElement("DocDate", document.DateDoc, true);
                WriteElement("OurRef", document.Libelle1);
                WriteElement("YourRef", document.Libelle2);
                // A currency without a code still yields an empty Currency element rather than
                // none.
                WriteElement("Currency", document.Devise.Code ?? string.Empty, true);

                // Discount, early-payment, shipping and admin blocks are each written only when
                // their driving value is non-zero; a 0 % discount leaves no Discount element at
                // all.
                if (document.PrcRemise != 0)
                {
                    using (new XmlTag(_writer, "Discount"))
                    {
                        WriteElement("Percent", document.PrcRemise, true);
                        WriteElement("Amount", document.MontantRemiseGlobaleDev, true);
                    }
                }

                if (document.PrcEscompte != 0)
                {
                    using (new XmlTag(_writer, "EarlyPaymentDiscount"))
                    {
                        WriteElement("Percent", document.PrcEscompte, true);
                        WriteElement("Amount", document.MontantEscompteDev, true);
                        WriteElement("Delay", document.DelaiEscompte, true);
                        WriteElement("Date", document.DateEscompte, true);
                    }
                }

                if (document.FraisPortDev != 0)
                {
                    using (new XmlTag(_writer, "ShippingCharge"))
                    {
                        WriteElement("Amount", document.FraisPortDev, true);
                        WriteVatNode("Vat", document.TvaFraisPort);
                    }
                }

                if (document.FraisAdminDev != 0)
                {
                    using (new XmlTag(_writer, "AdminCharge"))
                    {
                        WriteElement("Amount", document.FraisAdminDev, true);
                        WriteVatNode("Vat", document.TvaFraisAdmin);
                    }
                }

                // These fields are optional, so zero, null or false values are left out by the
                // matching overload.
                WriteElement("PaymentDelay", document.DelaiPaiement);
                WriteElement("DueDate", document.DateEcheance, true);
                WriteElement("DeliveryDate", document.DateLivPrev);
                WriteElement("IsDelivered", document.Livre);

                // Totals children are optional, so a zero amount (e.g. no taxes) is omitted inside
                // an always-present Totals element.
                using (new XmlTag(_writer, "Totals"))
                {
                    WriteElement("ItemsAmount", document.TotalBrutDev);
                    WriteElement("TaxesAmount", document.TotalTaxesDev);
                    WriteElement("VatExcAmount", document.TotalHtvaDev);
                    WriteElement("VatAmount", document.TotalTvaDev);
                    WriteElement("VatIncAmount", document.TotalTtcDev);
                }

                using (new XmlTag(_writer, "DocItems"))
                {
                    foreach (var docItem in document.Items)
                    {
                        // An item whose total type is unset is handled as an ordinary article
                        // line.
                        var typeTot = docItem?.TypeTot ?? DocItemTypeTot.Article;

                        using (new XmlTag(_writer, "DocItem"))
                        {
                            // Only Article and CumulTHT write a DocItemType; any other total type
                            // produces a DocItem holding just Description and Comment.
                            switch (typeTot)
                            {
                                case DocItemTypeTot.Article:
                                {
                                    // An article line without an article reference is exported as
                                    // a plain text line.
                                    if (!string.IsNullOrEmpty(docItem.RefArticle))
                                    {
                                        // For clients the own reference is used; for suppliers the
                                        // supplier's reference is preferred and the own reference
                                        // is the fallback when it is empty.
                                        var supArtRef = TypeTiers == TypeTiersEnum.Client ? docItem.RefArticle : (!string.IsNullOrEmpty(docItem.RefArtFou) ? docItem.RefArtFou : docItem.RefArticle);

                                        var article = Context.Articles.Get(docItem.RefArticle);
                                        // The manufacturer reference on the line wins; otherwise
                                        // it is taken from the catalogue article, and stays null
                                        // if the article is not found.
                                        var fabArtRef = !string.IsNullOrEmpty(docItem.RefArtFab) ? docItem.RefArtFab : article?.RefArtFab;

                                        WriteElement("DocItemType", "Item", true);
                                        WriteElement("PostNumber", docItem.Poste);
                                        WriteElement("SupArtRef", supArtRef);
                                        WriteElement("FabArtRef", fabArtRef);
                                        WriteElement("VentilCode1", docItem.CodeVentil1);
                                        WriteElement("VentilCode2", docItem.CodeVentil2);
                                        WriteElement("VentilCode3", docItem.CodeVentil3);
                                        WriteElement("SerialNumber", docItem.NumSerie);
                                        WriteElement("LotNumber", docItem.NumLot);
                                        // For journal type code "COC" the quantity sent is
                                        // QuSolde2 instead of Qu.
                                        WriteElement("Quantity", document.Journal.TypeJou.Code == "COC" ? docItem.QuSolde2 : docItem.Qu);
                                        WriteElement("Unit", docItem.Unite);
                                        WriteElement("UnitPrice", docItem.PrixUnitDev);
                                        WriteElement("DiscountPercent", docItem.PrcRemise);
                                        WriteElement("Discount2Percent", docItem.PrcRemise2);
                                        WriteElement("NetPrice", docItem.PrixNetDev);
                                        WriteElement("TaxesTotal", docItem.TotalTaxesDev);
                                        WriteVatNode("Vat", docItem.Tva);
                                        WriteElement("DeliveryDate", docItem.DateLivPrev);
                                        WriteElement("DeliveryRef", docItem.RefLivFou);
                                        WriteElement("OriginCountry", docItem.CodePaysOrg);
                                        WriteElement("IntracomCode", docItem.IntraCodeMarch);
                                    }
                                    else
                                    {
                                        WriteElement("DocItemType", "Text", true);
                                    }

                                    break;
                                }

                                case DocItemTypeTot.CumulTHT:
                                {
                                    WriteElement("DocItemType", "SubTotal", true);
                                    // A subtotal line carries only its quantity, which is omitted
                                    // when zero.
                                    WriteElement("Quantity", docItem.Qu);

                                    break;
                                }
                            }

                            WriteElement("Description", docItem.Libelle);
                            WriteElement("Comment", docItem.Remarque);
                        }
                    }
                }

                // The PDF is embedded only when a path is given and the file exists; otherwise the
                // Document has no Attachments element.
                if (!string.IsNullOrEmpty(pdfFile) && File.Exists(pdfFile))
                {
                    WriteEmbeddedPdf(pdfFile);
                }
            }
        }

        #endregion

        #region Xml methods

        /// <summary>
        /// Unlike WriteElement, all four VAT children are always written, even when their values
        /// are empty.
        /// </summary>
        void WriteVatNode(string nodeName, Tva tva)
        {
            using (new XmlTag(_writer, nodeName))
            {
                _writer.WriteElementString("Code", tva.Code);
                _writer.WriteElementString("Rate", tva.Taux.ToInvariantString());
                _writer.WriteElementString("Behavior", tva.Comportement);
                _writer.WriteElementString("Scope", tva.Portee);
            }
        }

        /// <summary>
        /// Reads the whole PDF into memory and writes it as base64 text inside
        /// EmbeddedDocumentObject, with the bare file name and PDF MIME type as attributes.
        /// </summary>
        void WriteEmbeddedPdf(string pdfFile)
        {
            using (new XmlTag(_writer, "Attachments"))
            {
                using (new XmlTag(_writer, "EmbeddedDocumentObject"))
                {
                    _writer.WriteAttributeString("filename", Path.GetFileName(pdfFile));
                    _writer.WriteAttributeString("mimeCode", "application/pdf");

                    var contents = File.ReadAllBytes(pdfFile);
                    _writer.WriteBase64(contents, 0, contents.Length);
                }
            }
        }

        /// <summary>
        /// Mandatory text is written even when null or empty, giving an empty element; optional
        /// text is skipped in that case.
        /// </summary>
        void WriteElement(string localName, string text, bool isMandatory = false)
        {
            if (isMandatory || !string.IsNullOrEmpty(text))
                _writer.WriteElementString(localName, text);
        }

        void WriteElement(string localName, int? value, bool isMandatory = false)
        {
            // Null and zero count alike: a non-mandatory 0 or null is omitted, while a mandatory
            // one is still written.
            if (isMandatory || (value ?? 0) != 0)
                _writer.WriteElementString(localName, value.ToInvariantString());
        }

        void WriteElement(string localName, bool? value, bool isMandatory = false)
        {
            // An optional flag appears only when true; false and null both omit it.
            if (isMandatory || value == true)
                _writer.WriteElementString(localName, value.ToInvariantString());
        }

        void WriteElement(string localName, decimal? value, bool isMandatory = false)
        {
            // Same rule as the integer overload: for example a non-mandatory amount of 0 produces
            // no element.
            if (isMandatory || (value ?? 0) != 0)
                _writer.WriteElementString(localName, value.ToInvariantString());
        }

        void WriteElement(string localName, DateTime? value, bool isMandatory = false)
        {
            // A mandatory null date formats to an empty string, so an empty element is written;
            // any value is written as year-month-day, e.g. 2024-03-05.
            if (isMandatory || value.HasValue)
                _writer.WriteElementString(localName, $"{value:yyyy-MM-dd}");
        }
        #endregion
    }
}
