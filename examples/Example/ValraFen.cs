/*
 * Verbs for ValraFen, through its COM interfaces as a COM caller uses them.
 */
using System;
using System.IO;
using ValraFen;

namespace Example
{
    internal static partial class Program
    {
        // mail SERVER PORT FROM TO SUBJECT BODY [ATTACHMENT...]
        private static int Mail(string[] args)
        {
            IMailMessage mail = NewMail(args, 3);
            mail.SmtpServer = args[1];
            mail.SmtpPort = int.Parse(args[2]);
            mail.Send();
            Console.WriteLine($"sent to {mail.To.AddressesString} through {mail.SmtpServer}:{mail.SmtpPort}, {mail.Attachments.Count} attachment(s)");
            return 0;
        }

        // mailxml FILE FROM TO SUBJECT BODY [ATTACHMENT...]
        private static int MailXml(string[] args)
        {
            IMailMessage mail = NewMail(args, 2);
            mail.XmlSerializeTo(args[1]);
            Console.WriteLine(File.ReadAllText(args[1]));
            return 0;
        }

        /// <summary>FROM TO SUBJECT BODY [ATTACHMENT...] from args[first] on; TO may list several.</summary>
        private static IMailMessage NewMail(string[] args, int first)
        {
            IMailMessage mail = new MailMessage();
            mail.SetSender(args[first], null);
            mail.To.AddressesString = args[first + 1];
            mail.Subject = args[first + 2];
            mail.Body = args[first + 3];
            for (int i = first + 4; i < args.Length; i++)
                mail.Attachments.Add(args[i]);
            return mail;
        }

        // qr url URL OUT | qr phone NUMBER OUT | qr mail ADDRESS SUBJECT MESSAGE OUT
        // qr giro IBAN BIC NAME AMOUNT COMMUNICATION structured|unstructured OUT
        private static int Qr(string[] args)
        {
            IQrCodeBuilder builder = new QrCodeBuilder();
            byte[] image;
            switch (args[1])
            {
                case "url": image = builder.CreateQrUrl(args[2]); break;
                case "phone": image = builder.CreateQrPhoneNumber(args[2]); break;
                case "mail": image = builder.CreateQrMail(args[2], args[3], args[4]); break;
                case "giro":
                    image = builder.CreateQrGirocode(args[2], args[3], args[4], double.Parse(args[5], System.Globalization.CultureInfo.InvariantCulture), args[6], args[7] == "structured");
                    break;
                default: throw new ArgumentException("unknown QR kind " + args[1]);
            }

            File.WriteAllBytes(args[args.Length - 1], image);
            Console.WriteLine($"{args[args.Length - 1]}: {image.Length} bytes");
            return 0;
        }

        // vat COUNTRY NUMBER
        private static int Vat(string[] args)
        {
            IVatOnline vat = new VatOnline();
            vat.Get(args[1], args[2]);
            Console.WriteLine($"valid: {vat.IsValid}\nname: {vat.Name}\naddress: {vat.Address}\nzip code: {vat.ZipCode}\ncity: {vat.City}");
            return 0;
        }

        // stock REF URL USER PASSWORD
        private static int Stock(string[] args)
        {
            IStockInfoList list = new StockInfoList();
            list.Get(args[1], args[2], args[3], args[4]);
            Console.WriteLine($"{list.Count} entrie(s)");
            foreach (IStockInfo info in list)
                Console.WriteLine($"{info.RefArticle} {info.Libelle}: delivery in {info.DelaiLivFou} day(s), stock {info.QuStock}, client orders {info.QuCdeCli}, supplier orders {info.QuCdeFou}");
            return 0;
        }
    }
}
