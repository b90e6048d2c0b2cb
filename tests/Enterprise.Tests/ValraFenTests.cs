/*
 * Tests the mail, address-list, attachment, QR code, VAT lookup and stock-list classes through
 * their interfaces. Mail tests build one message with NewMail, then either send it to a local
 * aiosmtpd server from PythonServer and read the stored text, or serialize it to XML and check the
 * elements and the copied attachment files. WebServiceTests starts an HTTP listener on a fixed
 * port before each test and closes it afterwards; the stock test points its URL at it.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using ValraFen;
using Xunit;

namespace Enterprise.Tests
{
    public class ValraFenTests : IDisposable
    {
        /// <summary>
        /// One temp folder per test instance; it holds the attachment and the XML output, and
        /// Dispose deletes it.
        /// </summary>
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "valrafen-" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        private IMailMessage NewMail()
        {
            var attachment = Path.Combine(_dir, "order.txt");
            File.WriteAllText(attachment, "order 42");
            IMailMessage mail = new MailMessage();
            mail.SetSender("shop@example.com", "Shop");
            // The comma-separated string is parsed into two To addresses.
            mail.To.AddressesString = "anne@example.com, bob@example.com";
            mail.CC.Add("carl@example.com", "Carl");
            mail.Subject = "Order";
            // The style is placed ahead of the body inside a generated html document, as the
            // serialized Body shows.
            mail.HtmlStyle = "<style>b{}</style>";
            mail.Body = "<b>ready</b>";
            mail.Attachments.Add(attachment);
            return mail;
        }

        [Fact]
        public void SendDeliversRecipientsHtmlBodyAndAttachment()
        {
            using (var smtp = PythonServer.Smtp())
            {
                IMailMessage mail = NewMail();
                mail.SmtpServer = "127.0.0.1";
                mail.SmtpPort = smtp.Port;
                mail.Send();

                var text = smtp.Mails().Single();
                // The display name may or may not be quoted, so the pattern accepts both forms.
                Assert.Matches("(?m)^From: \"?Shop\"? <shop@example.com>", text);
                Assert.Matches("(?m)^To: anne@example.com, bob@example.com", text);
                Assert.Matches("(?m)^Cc: \"?Carl\"? <carl@example.com>", text);
                // This header lists every envelope recipient, To and CC together.
                Assert.Contains("X-RcptTo: anne@example.com, bob@example.com, carl@example.com", text);
                Assert.Contains("Subject: Order", text);
                Assert.Contains("text/html", text);
                Assert.Contains("name=order.txt", text);
                // The attachment content travels base64 encoded, so the test looks for the encoded
                // bytes, not the plain text.
                Assert.Contains(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("order 42")), text);
            }
        }

        [Fact]
        public void XmlSerializeToWritesTheMailAndCopiesItsAttachments()
        {
            IMailMessage mail = NewMail();
            var file = Path.Combine(_dir, "out", "m1.xml");
            mail.XmlSerializeTo(file);

            var xml = XDocument.Load(file).Root;
            Assert.Equal("MailMessageDto", xml.Name.LocalName);
            Assert.Equal("Shop <shop@example.com>", xml.Element("Sender").Value);
            // Lists are written with "; " separators, and named addresses as "Name <address>".
            Assert.Equal("anne@example.com; bob@example.com", xml.Element("To").Value);
            Assert.Equal("Carl <carl@example.com>", xml.Element("CC").Value);
            // Line endings are normalized first so the check holds whatever newline the serializer
            // writes.
            Assert.Equal("<html>\n<style>b{}</style>\n<body>\n<b>ready</b>\n</body>\n</html>\n", xml.Element("Body").Value.Replace("\r\n", "\n"));
            // Only the file name is kept. The file itself is copied to Attachments/<xml name
            // without extension> beside the XML file.
            Assert.Equal("order.txt", xml.Element("Attachments").Element("string").Value);
            Assert.Equal("order 42", File.ReadAllText(Path.Combine(_dir, "out", "Attachments", "m1", "order.txt")));

            // A bare file name is written in the current directory.
            var current = Environment.CurrentDirectory;
            // CurrentDirectory is process-wide, so the finally block restores it for any test that
            // runs after this one.
            Environment.CurrentDirectory = _dir;
            try { mail.XmlSerializeTo("m2.xml"); }
            finally { Environment.CurrentDirectory = current; }
            Assert.True(File.Exists(Path.Combine(_dir, "m2.xml")));
            Assert.True(File.Exists(Path.Combine(_dir, "Attachments", "m2", "order.txt")));
        }

        [Fact]
        public void MailRulesAddressListsIndexesAndSendChecks()
        {
            IMailAddressCollection list = new MailAddressCollection();
            // Both commas and semicolons separate entries, and surrounding spaces are trimmed.
            list.AddressesString = "a@example.com;b@example.com , Carl <c@example.com>";
            Assert.Equal(3, list.Count);
            Assert.Equal("a@example.com; b@example.com; Carl <c@example.com>", list.AddressesString);
            // DisplayText puts the address in square brackets, unlike AddressesString, which uses
            // angle brackets.
            Assert.Equal("Carl [c@example.com]", list[2].DisplayText);
            // A comma inside a display name that precedes <...> does not split the entry, so
            // "Dupont, Anne" stays one name.
            list.AddressesString = "Dupont, Anne <anne@example.com>, b@example.com";
            Assert.Equal("Dupont, Anne", list[0].DisplayName);
            // Feeding the formatted string back in gives the same two entries, so the format
            // round-trips.
            list.AddressesString = list.AddressesString;
            Assert.Equal(2, list.Count);
            Assert.Equal("Dupont, Anne <anne@example.com>; b@example.com", list.AddressesString);
            list.AddressesString = null;
            Assert.Equal(0, list.Count);

            list.Add("a@example.com", null);
            // Remove takes an index; with one entry, index 1 throws ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => list.Remove(1));
            list.Remove(0);
            Assert.Equal(0, list.Count);

            IAttachmentCollection attachments = new AttachmentCollection();
            Assert.Throws<ArgumentOutOfRangeException>(() => attachments.Remove(0));

            IMailMessage mail = new MailMessage();
            // SmtpServer is checked before Sender, as the ParamName of each throw shows.
            Assert.Equal("SmtpServer", Assert.Throws<ArgumentNullException>(() => mail.Send()).ParamName);
            mail.SmtpServer = "127.0.0.1";
            Assert.Equal("Sender", Assert.Throws<ArgumentNullException>(() => mail.Send()).ParamName);
        }

        [Fact]
        public void EachQrBuilderReturnsASquareBmp()
        {
            IQrCodeBuilder builder = new QrCodeBuilder();
            var images = new[]
            {
                builder.CreateQrUrl("https://example.com"),
                builder.CreateQrPhoneNumber("+3221234567"),
                builder.CreateQrMail("anne@example.com", "Order", "ready"),
                builder.CreateQrGirocode("BE68539007547034", "GEBABEBB", "Shop", 12.5, "+++090/9337/55493+++", true),
            };

            foreach (var image in images)
            {
                // The BMP header holds "BM", then the file size at offset 2, the width at 18 and
                // the height at 22, all as little-endian Int32.
                Assert.Equal("BM", System.Text.Encoding.ASCII.GetString(image, 0, 2));
                Assert.Equal(image.Length, BitConverter.ToInt32(image, 2));
                int width = BitConverter.ToInt32(image, 18), height = BitConverter.ToInt32(image, 22);
                // Worked example: a version 1 code has 21 modules; with 8 quiet modules that is
                // 29, times 20 gives 580 pixels, and 580/20 - 8 - 17 = 4, which is divisible by 4.
                Assert.Equal(width, height);
                // 20 pixels a module, 4 modules of quiet zone each side, 17 + 4 x version modules.
                Assert.Equal(0, (width / 20 - 8 - 17) % 4);
            }
        }
    }

    public class WebServiceTests : IDisposable
    {
        /// <summary>
        /// Fixed port 18085. A new listener is started for each test and closed in Dispose, so
        /// tests cannot hold the port at the same time.
        /// </summary>
        private readonly HttpListener _server = WebServices.Program.Start(18085, AppDomain.CurrentDomain.BaseDirectory);

        public void Dispose() => _server.Close();

        [Fact]
        public void VatOnlineReadsAKnownNumberAndRejectsAnUnknownOne()
        {
            IVatOnline vat = new VatOnline();
            // Get returns whether the number was found and fills the properties.
            Assert.True(vat.Get("FR", "40303265045"));
            Assert.Equal("SA EXEMPLE DISTRIBUTION", vat.Name);
            // A multi-line address comes back joined with "\n".
            Assert.Equal("12 Avenue des Champs\nBatiment B", vat.Address);
            Assert.Equal("75008", vat.ZipCode);
            Assert.Equal("Paris", vat.City);

            Assert.False(vat.Get("BE", "0000000000"));
            Assert.False(vat.IsValid);
            // After a failed lookup Name is null, but City is an empty string.
            Assert.Null(vat.Name);
            Assert.Equal("", vat.City);
        }

        [Fact]
        public void StockInfoListReadsAnArticleAndFailsOnAWrongLogin()
        {
            const string url = "http://127.0.0.1:18085/stock";
            IStockInfoList list = new StockInfoList();
            list.Get("B200", url, "shop", "secret");
            var info = Assert.Single(list);
            Assert.Equal("Cheville 8mm", info.Libelle);
            Assert.Equal(12, info.DelaiLivFou);
            Assert.Equal(12.5, info.QuStock);
            Assert.Equal(0, info.QuCdeCli);
            Assert.Equal(40, info.QuCdeFou);

            list.Get("UNKNOWN", url, "shop", "secret");
            // After the unknown article the list still holds exactly one entry.
            Assert.Single(list);

            // A rejected login surfaces as a WebException whose response carries 401.
            var error = Assert.Throws<WebException>(() => list.Get("B200", url, "shop", "wrong"));
            Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)error.Response).StatusCode);
        }
    }
}
