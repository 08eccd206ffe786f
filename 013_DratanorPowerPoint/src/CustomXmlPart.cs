using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using MSO = Microsoft.Office.Core;
using System;
using System.Collections.Immutable;

namespace Dratanor.PowerPoint
{
	/// <summary>
	/// Wraps <see href="https://msdn.microsoft.com/en-us/library/aa167526.aspx">Microsoft.Office.Core.CustomXMLPart</see>.
	/// When the instance is disposed the native/COM interface is released.<br/>
	/// <br/>
	/// <br/>Used to represent a Bibliography tag.
	/// </summary>
	/// <seealso href="https://msdn.microsoft.com/en-us/library/aa252967.aspx">CustomXMLPart object reference</seealso>
	/// <seealso href="https://msdn.microsoft.com/en-us/library/aa167474.aspx">CustomXMLPart object model reference (schema for Bibliography sources)</seealso>
	/// <seealso cref="MSO::CustomXMLPart"/>
	[CLSCompliant(false)]
	internal sealed class CustomXmlPart : ICustomXmlPart, IDisposable
	{
		/// <summary>
		/// Unlike the other wrappers there is no null check here, so a null part fails only when a
		/// member is used.
		/// </summary>
		internal CustomXmlPart(MSO::CustomXMLPart com_customXmlPart)
		{
			// Ownership passes to this wrapper; Dispose releases the native part once.
			_com_customXmlPart = com_customXmlPart;
		}

		#region CustomXMLPart Members
		/// <summary>
		/// <dynamicDuckType type="ICustomXmlPart" />
		/// </summary>
		public string Id
		{
			get
			{
				try
				{
					return _com_customXmlPart.Id;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
		}

		/// <summary>
		/// <dynamicDuckType type="ICustomXmlPart" />
		/// </summary>
		public string NamespaceUri
		{
			get
			{
				try
				{
					return _com_customXmlPart.NamespaceURI;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
		}

		/// <summary>
		/// <dynamicDuckType type="ICustomXmlPart" />
		/// </summary>
		public string Xml
		{
			get
			{
				try
				{
					return _com_customXmlPart.XML;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
		}

		/// <summary>
		/// <dynamicDuckType type="ICustomXmlPart" />
		/// </summary>
		public void Delete()
		{
			try
			{
				// Removes the part from the document but does not release the native reference;
				// Dispose is still needed.
				_com_customXmlPart.Delete();
			}
			catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
		}

		/// <summary>
		/// <dynamicDuckType type="ICustomXmlPart" />
		/// </summary>
		public void LoadXml(string xml)
		{
			try
			{
				_com_customXmlPart.LoadXML(xml);
			}
			catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
		}
		#endregion

		#region Interfaces: IDisposable
		/// <dynamicDuckType type="IDisposable" />
		public void Dispose()
		{
			// Only the first call gets past this check, so the native part is never released
			// twice.
			if (_isDisposed.CompareExchangeTo(true))
			{
				return;
			}

			Marshal.IfComObjectThenRelease(_com_customXmlPart);
		}
		#endregion

		readonly MSO::CustomXMLPart _com_customXmlPart;
		readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
	}
}
