/*
 * Stand-in for the e-invoicing client package Ibanity.Apis.Client (not served here) and for the
 * service behind it. Only what PelvaNix's PeppolService calls is here, and it works in-process:
 * nothing is sent over the network, so the endpoint is never called.
 *  - AddClientCertificate loads the certificate file with its password (a wrong one throws).
 *  - A token is issued for the client id and is valid for five minutes.
 *  - The customer search reads participants.xml, the suppliers come from suppliers.xml (both beside
 *    this assembly).
 *  - A sent invoice or credit note must be a UBL document of that kind; it is then recorded, with
 *    a new id and transmission id and the status "created", in a folder of the temp directory, so
 *    that a later Get (even from another process) reads it back.
 */
namespace Ibanity.Apis.Client
{
    using System.Security.Cryptography.X509Certificates;
    using Products.eInvoicing;

    public class IbanityServiceBuilder
    {
        private string _clientId;
        private string _clientSecret;

        /// <summary>Nothing is sent, so the endpoint is not used.</summary>
        public IbanityServiceBuilder SetEndpoint(string endpoint)
        {
            return this;
        }

        public IbanityServiceBuilder AddClientCertificate(string path, string password)
        {
            // Loaded only to check the password: nothing is sent, so it is not kept.
            new X509Certificate2(path, password).Dispose();
            return this;
        }

        public IbanityServiceBuilder AddEInvoicingOAuth2Authentication(string clientId, string clientSecret)
        {
            _clientId = clientId;
            _clientSecret = clientSecret;
            return this;
        }

        public IIbanityService Build()
        {
            return new IbanityService { EInvoicing = new EInvoicingClient(_clientId, _clientSecret) };
        }
    }

    public interface IIbanityService
    {
        IEInvoicingClient EInvoicing { get; }
    }

    internal class IbanityService : IIbanityService
    {
        public IEInvoicingClient EInvoicing { get; set; }
    }
}

namespace Ibanity.Apis.Client.Http
{
    using System;
    using System.Net;

    public class ClientAccessToken
    {
        public string AccessToken { get; set; }

        public DateTimeOffset ValidUntil { get; set; }
    }

    public class IbanityRequestException : Exception
    {
        public IbanityRequestException(HttpStatusCode statusCode, string message)
            : base($"{(int)statusCode} {statusCode}: {message}")
        {
            StatusCode = statusCode;
            RequestId = Guid.NewGuid().ToString();
        }

        public string RequestId { get; }

        public HttpStatusCode StatusCode { get; }
    }
}
