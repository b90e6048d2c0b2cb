/*
 * Tests a Peppol client with a throwaway client certificate. CertificateFixture runs openssl once
 * for the whole class to build a PKCS#12 file. PeppolTests opens a fresh client with that file in
 * its constructor, and each test then checks customers, sends or reads documents, or looks up
 * suppliers, and asserts the Success flag and the status the client returns. UBL test files are
 * written into the fixture's folder, so the fixture's Dispose removes them too. The last test
 * checks, without any call, how ActionResult derives its HTTP code, document status and success
 * from a status string.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using PelvaNix.Com;
using PelvaNix.Models;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>A client certificate made with openssl, as the README's example steps make it.</summary>
    public sealed class CertificateFixture : IDisposable
    {
        /// <summary>
        /// Created as soon as the fixture is built. It holds the key, the certificate, the pfx and
        /// every UBL file the tests write.
        /// </summary>
        public string Dir { get; } = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "peppol-" + Guid.NewGuid().ToString("N"))).FullName;

        public string Pfx => Path.Combine(Dir, "client.pfx");

        public CertificateFixture()
        {
            // Makes a self-signed RSA 2048 certificate, valid for two days, with an unencrypted
            // private key (-nodes).
            Run($"req -x509 -newkey rsa:2048 -nodes -keyout {Dir}/key.pem -out {Dir}/cert.pem -days 2 -subj /CN=peppol-test");
            // -legacy writes the PKCS#12 file with the older encryption algorithms. Its export
            // password must match the one PeppolTests passes to Open.
            Run($"pkcs12 -export -legacy -in {Dir}/cert.pem -inkey {Dir}/key.pem -out {Pfx} -passout pass:secret");
        }

        private static void Run(string arguments)
        {
            using (var openssl = Process.Start(new ProcessStartInfo("openssl", arguments) { UseShellExecute = false, RedirectStandardError = true }))
            {
                // Reading stderr to the end before WaitForExit keeps openssl from blocking on a
                // full pipe buffer.
                openssl.StandardError.ReadToEnd();
                openssl.WaitForExit();
                // A non-zero exit makes fixture construction fail, and with it every test in the
                // class.
                Assert.Equal(0, openssl.ExitCode);
            }
        }

        public void Dispose() => Directory.Delete(Dir, true);
    }

    /// <summary>
    /// IClassFixture shares one certificate across the class. The constructor still runs for each
    /// test, so each test gets its own freshly opened client.
    /// </summary>
    public class PeppolTests : IClassFixture<CertificateFixture>
    {
        private const string SupplierId = "5b1a8e52-2f55-4c43-9a0e-0b6a1f2f0c11";
        private readonly CertificateFixture _certificate;
        private readonly IPeppolClient _client = new PeppolClient();

        public PeppolTests(CertificateFixture certificate)
        {
            _certificate = certificate;
            // Open must come before any other call. The last test shows that an unopened client
            // throws ApplicationException.
            _client.Open(certificate.Pfx, "secret", "client-id", "client-secret", SupplierId);
        }

        private string Ubl(string root)
        {
            var file = Path.Combine(_certificate.Dir, Guid.NewGuid().ToString("N") + ".xml");
            // For example, root "Invoice" gives an Invoice element in the "...:xsd:Invoice-2"
            // namespace holding a single ID of 1. Each call writes under a new Guid file name.
            File.WriteAllText(file, $"<{root} xmlns=\"urn:oasis:names:specification:ubl:schema:xsd:{root}-2\"><ID>1</ID></{root}>");
            return file;
        }

        [Fact]
        public void CheckCustomerFindsWhoAcceptsTheDocumentType()
        {
            Assert.True(_client.CheckCustomer("0208:0403170701", PeppolDocType.CreditNote).Success);

            // A participant that does not accept the type comes back as an unsuccessful result
            // with CliNotFound; no exception is thrown.
            var refused = _client.CheckCustomer("0208:0999999999", PeppolDocType.CreditNote);
            Assert.False(refused.Success);
            Assert.Equal(PeppolDocStatus.CliNotFound, refused.DocStatus);
        }

        [Fact]
        public void AnInvoiceSentIsReadBackWithItsId()
        {
            var sent = _client.SendDocument(PeppolDocType.Invoice, Ubl("Invoice"));
            Assert.True(sent.Success);
            Assert.Equal(PeppolDocStatus.Created, sent.DocStatus);

            var read = _client.GetDocument(PeppolDocType.Invoice, sent.Id);
            Assert.True(read.Success);
            Assert.Equal(PeppolDocStatus.Created, read.DocStatus);
            Assert.Equal(sent.Id, read.Id);

            // The id belongs to the invoices, not to the credit notes.
            Assert.Equal(PeppolDocStatus.DocNotFound, _client.GetDocument(PeppolDocType.CreditNote, sent.Id).DocStatus);
        }

        [Fact]
        public void ACreditNoteSentAsAnInvoiceFileIsInvalid()
        {
            // The requested type is checked against the file's root element. A credit note sent
            // from an Invoice root fails as Invalid, and ErrorText names the expected CreditNote.
            var result = _client.SendDocument(PeppolDocType.CreditNote, Ubl("Invoice"));
            Assert.False(result.Success);
            Assert.Equal(PeppolDocStatus.Invalid, result.DocStatus);
            Assert.Contains("CreditNote", result.ErrorText);
        }

        [Fact]
        public void GetDocumentReportsUnknownAndMalformedIds()
        {
            var unknown = _client.GetDocument(PeppolDocType.Invoice, Guid.NewGuid().ToString());
            Assert.False(unknown.Success);
            Assert.Equal(PeppolDocStatus.DocNotFound, unknown.DocStatus);

            // An id that is not a Guid is reported as Invalid rather than thrown, and the result
            // echoes the id back.
            var malformed = _client.GetDocument(PeppolDocType.Invoice, "F-42");
            Assert.False(malformed.Success);
            Assert.Equal(PeppolDocStatus.Invalid, malformed.DocStatus);
            Assert.Equal("F-42", malformed.Id);
        }

        [Fact]
        public void GetSupplierGivesItsFieldsOrNotFound()
        {
            var supplier = _client.GetSupplier(SupplierId);
            Assert.True(supplier.Success);
            Assert.Equal(SupplierId, supplier.SupplierId);
            Assert.Equal("BE0403170701", supplier.VatNumber);
            Assert.Equal("0403170701", supplier.EnterpriseNumber);
            Assert.Equal("NV Example Trading; Example Trading", supplier.Names);
            Assert.True(supplier.IsPeppolReceiver);

            var unknown = _client.GetSupplier(Guid.NewGuid().ToString());
            Assert.False(unknown.Success);
            Assert.Equal("NotFound", unknown.Status);
            Assert.Null(unknown.Names);
            // The Guid is parsed inside the task, so its FormatException comes wrapped.
            Assert.IsType<FormatException>(Assert.Throws<AggregateException>(() => _client.GetSupplier("not a guid")).InnerException);
        }

        [Fact]
        public void ACallNeedsAnOpenClientAndOpenNeedsTheCertificatePassword()
        {
            IPeppolClient closed = new PeppolClient();
            Assert.Throws<ApplicationException>(() => closed.CheckCustomer("0208:0403170701", PeppolDocType.Invoice));
            // A wrong password fails while the pfx is loaded. ThrowsAny also accepts types derived
            // from CryptographicException.
            Assert.ThrowsAny<System.Security.Cryptography.CryptographicException>(() => closed.Open(_certificate.Pfx, "wrong", "client-id", "client-secret", SupplierId));
        }

        [Fact]
        public void ActionResultMapsEachStatusString()
        {
            // Known good states (created, sending, sent) map to 200. invalid and send-error map to
            // 500, and so does an unknown word such as "archived", which gives Undefined. An empty
            // status maps to 404 with None.
            var cases = new (string status, HttpStatusCode code, DocumentStatus docStatus)[]
            {
                ("created", HttpStatusCode.OK, DocumentStatus.Created),
                ("sending", HttpStatusCode.OK, DocumentStatus.Sending),
                ("sent", HttpStatusCode.OK, DocumentStatus.Sent),
                ("invalid", HttpStatusCode.InternalServerError, DocumentStatus.Invalid),
                ("send-error", HttpStatusCode.InternalServerError, DocumentStatus.SendError),
                ("archived", HttpStatusCode.InternalServerError, DocumentStatus.Undefined),
                ("", HttpStatusCode.NotFound, DocumentStatus.None),
            };
            foreach (var (status, code, docStatus) in cases)
            {
                var result = new ActionResult(status, "errors");
                Assert.Equal(code, result.StatusCode);
                Assert.Equal(docStatus, result.DocStatus);
                // In this table Success is true exactly when the code is 200.
                Assert.Equal(code == HttpStatusCode.OK, result.Success);
            }

            // The overload that takes a code shows Success is not tied to 200 alone: 202 Accepted
            // counts as success, 401 does not.
            Assert.True(new ActionResult("req", HttpStatusCode.Accepted, null).Success);
            Assert.False(new PelvaNix.ActionResult<SupplierInfo>("req", HttpStatusCode.Unauthorized, "no").Success);
        }
    }
}
