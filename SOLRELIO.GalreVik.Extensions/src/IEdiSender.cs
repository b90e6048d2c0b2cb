/*
 * Contract for collecting documents, each with an optional PDF file path, then committing and
 * sending them with a subject and body; it is IDisposable, so callers should dispose it after use.
 */
using SOLRELIO.GalreVik.Core;
using System;

namespace SOLRELIO.GalreVik.Extensions
{
    // Send Doc to EDI. PDF organizer can encapsulate Doc with the surrounding PDF
    public interface IEdiSender : IDisposable
    {
        void AddDoc(Document document, string pdfFile = null);
        void Commit();
        void Send(string subject, string body);
    }
}
