using Dratanor.Data.IO.Clipboard.Exceptions;
using System;
using System.Text;
using System.Xml.Linq;

namespace Dratanor.Data.IO.Clipboard.Excel
{
    /// <summary>
    /// Class for parsing an Excel XML Spreadsheet clip board data <see cref="byte[]"/> to an <see cref="XDocument"/>.
    /// </summary>
    public sealed class ExcelXmlSpreadsheetClipboardDataParser : IExcelXmlSpreadsheetClipboardDataParser
    {
        /// <summary>
        /// Accepts only a byte array. It is decoded as UTF-8 with no check for a byte order mark.
        /// </summary>
        public static string ReadToStringUtf8(object @object)
        {
            if (@object == null)
            {
                throw new ArgumentNullException(nameof(@object));
            }

            if (!(@object is byte[] bytes))
            {
                throw new InvalidOperationException("Could not parse object - incorrect object type");
            }

            return Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// Should be used to clean input, if string is badly formatted, invalid or...
        /// </summary>
        /// <param name="content">Clipboard content for xml</param>
        /// <returns>Cleaned content in attempt to get xml readable content</returns>
        private string ClearIllegalCharacters(string content)
        {
            var illegalChar = "&#1;";
            content = content.Replace(illegalChar, "");
            illegalChar = "&#8;";
            content = content.Replace(illegalChar, "");
            illegalChar = "&#11;";
            content = content.Replace(illegalChar, "");
            return content;
        }

        /// <summary>
        /// Worker method of parsing.
        /// </summary>
        /// <param name="content">string to parse, could be invalid</param>
        /// <param name="retries">number of retries when we find invalid content, so that you can remove content</param>
        /// <returns>XDocument as object for clipboard</returns>
        private XDocument ParseToXDocumentCore(string content, int retries)
        {
            try
            {
                // Trailing NUL and vertical-tab characters are cut off before parsing.
                content = content.TrimEnd('\0', '\v');
                return XDocument.Parse(content);
            }
            catch (System.Xml.XmlException) when (retries > 0)
            {
                content = ClearIllegalCharacters(content);
                return ParseToXDocumentCore(content, 0);
            }
            catch
            {
                // The message includes the whole clipboard content, so it can be large.
                throw new ClipboardDataFormatException("Could not parse XML spreadsheet data. Data was: " + content);
            }
        }

        public XDocument ParseToXDocument(object xmlData)
        {
            var message = ReadToStringUtf8(xmlData);
            return ParseToXDocumentCore(message, 1);
        }
    }
}
