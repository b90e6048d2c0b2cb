/*
 * Stand-in server for the two web services that ValraFen calls: the EU VIES VAT number check and
 * the stock web service. It listens on http://127.0.0.1:PORT/ and answers from two data files
 * beside it:
 *   POST /check-vat-number  {"countryCode":..,"vatNumber":..} -> {"valid":..,"name":..,"address":..}
 *                           from vat.xml; an unknown number is not valid and has no name.
 *   GET  /stock?refArticle=REF (HTTP basic login)  -> JSON array of the article's entries
 *                           from stock.xml; a wrong login gets 401, an unknown article [].
 * Run: mono WebServices.exe PORT
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;
using System.Xml.Linq;

namespace WebServices
{
    public static class Program
    {
        private static readonly JavaScriptSerializer Json = new JavaScriptSerializer();

        public static void Main(string[] args)
        {
            Start(int.Parse(args[0]), AppDomain.CurrentDomain.BaseDirectory);
            Console.WriteLine($"listening on http://127.0.0.1:{args[0]}/");
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        /// <summary>Starts answering on a background listener and returns it.</summary>
        public static HttpListener Start(int port, string dataDir)
        {
            var vat = XDocument.Load(Path.Combine(dataDir, "vat.xml")).Root;
            var stock = XDocument.Load(Path.Combine(dataDir, "stock.xml")).Root;
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            listener.BeginGetContext(OnRequest, Tuple.Create(listener, vat, stock));
            return listener;
        }

        private static void OnRequest(IAsyncResult result)
        {
            var (listener, vat, stock) = (Tuple<HttpListener, XElement, XElement>)result.AsyncState;
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(result);
            }
            catch (Exception)
            {
                return; // stopped
            }

            listener.BeginGetContext(OnRequest, result.AsyncState);
            var response = context.Response;
            try
            {
                var request = context.Request;
                if (request.HttpMethod == "POST" && request.Url.AbsolutePath.EndsWith("/check-vat-number"))
                    Write(response, CheckVat(vat, request));
                else if (request.HttpMethod == "GET" && request.Url.AbsolutePath.EndsWith("/stock"))
                    Stock(stock, request, response);
                else
                    response.StatusCode = 404;
            }
            catch (Exception ex)
            {
                response.StatusCode = 400;
                Console.Error.WriteLine(ex.Message);
            }

            response.Close();
        }

        private static object CheckVat(XElement vat, HttpListenerRequest request)
        {
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            var query = Json.Deserialize<Dictionary<string, string>>(body);
            var company = vat.Elements("company").FirstOrDefault(c =>
                (string)c.Attribute("country") == query["countryCode"] && (string)c.Attribute("number") == query["vatNumber"]);
            if (company == null)
                return new { valid = false };

            // This answer holds only valid, name and address, while the VIES REST service also
            // sends back the country code, the VAT number and a request date.
            return new
            {
                valid = true,
                name = (string)company.Attribute("name"),
                address = string.Join("\n", company.Elements("line").Select(l => l.Value))
            };
        }

        private static void Stock(XElement stock, HttpListenerRequest request, HttpListenerResponse response)
        {
            var login = Convert.ToBase64String(Encoding.UTF8.GetBytes($"{stock.Attribute("user")?.Value}:{stock.Attribute("password")?.Value}"));
            if (request.Headers["Authorization"] != "Basic " + login)
            {
                response.StatusCode = 401;
                return;
            }

            var refArticle = request.QueryString["refArticle"];
            Write(response, stock.Elements("article").Where(a => (string)a.Attribute("ref") == refArticle).Select(a => new
            {
                RefArticle = (string)a.Attribute("ref"),
                Libelle = (string)a.Attribute("libelle"),
                DelaiLivFou = (int)a.Attribute("delai"),
                QuStock = (double)a.Attribute("stock"),
                QuCdeCli = (double)a.Attribute("cdecli"),
                QuCdeFou = (double)a.Attribute("cdefou")
            }).ToList());
        }

        private static void Write(HttpListenerResponse response, object answer)
        {
            var bytes = Encoding.UTF8.GetBytes(Json.Serialize(answer));
            response.ContentType = "application/json";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }
}
