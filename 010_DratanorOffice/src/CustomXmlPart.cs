/*
 * Wraps an Office custom XML part COM object behind ICustomXmlPart. Reads of its Id, namespace and
 * XML, as well as Delete and LoadXml, are forwarded to the COM object, and failures are converted
 * through ExceptionWrapper.WrapException.
 */
using Dratanor.Foundation;
using Dratanor.Office.Core;
using Dratanor.Office.InteropServices;
using System;
namespace Dratanor.Office
{
    using Office = Microsoft.Office.Core;

    internal sealed class CustomXmlPart : ICustomXmlPart, IDisposable
    {
        private readonly Office.CustomXMLPart _com_customXmlPart;
        private readonly IComRelease _comRelease;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        internal CustomXmlPart(
            Office.CustomXMLPart com_customXmlPart,
            IComRelease comRelease)
        {
            // Stored without a null check; a null part fails only when a member reads it, and it
            // then comes back through the wrapped exception path.
            _com_customXmlPart = com_customXmlPart;
            _comRelease = comRelease;
        }

        public string Id
        {
            get
            {
                try
                {
                    return _com_customXmlPart.Id;
                }
                catch (Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }
        public string NamespaceUri
        {
            get
            {
                try
                {
                    return _com_customXmlPart.NamespaceURI;
                }
                catch (Exception ec)
                {
                    throw ExceptionWrapper.WrapException(ec);
                }
            }
        }
        public string Xml
        {
            get
            {
                try
                {
                    return _com_customXmlPart.XML;
                }
                catch (Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        /// <summary>
        /// Delete acts on the COM part but keeps the reference, so Dispose still has to be called
        /// to release it.
        /// </summary>
        public void Delete()
        {
            try
            {
                _com_customXmlPart.Delete();
            }
            catch (Exception ec)
            {
                throw ExceptionWrapper.WrapException(ec);
            }
        }
        public void Dispose()
        {
            // Only the first call releases the COM object; no dispatcher check is made here.
            if (_isDisposed.CompareExchangeTo(true))
                return;
            _comRelease.IfComObjectThenRelease(_com_customXmlPart);
        }
        public void LoadXml(string xml)
        {
            try
            {
                // Any load failure raised by Office comes back through ExceptionWrapper rather
                // than as the raw exception.
                _com_customXmlPart.LoadXML(xml);
            }
            catch (Exception ec)
            {
                throw ExceptionWrapper.WrapException(ec);
            }
        }
    }
}
