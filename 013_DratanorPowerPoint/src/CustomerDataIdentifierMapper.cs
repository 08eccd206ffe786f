/*
 * Gives a PowerPoint custom layout or master a GUID stored in its CustomerData. The first custom
 * XML part whose XML starts with a marker element supplies its own part Id. If no part matches, a
 * new part is added, its own Id is written into the marker, and that Id is returned. Each COM
 * object fetched here is released in a finally block.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Dratanor.Office.InteropServices;
using Microsoft.Office.Interop.PowerPoint;

using ComGuid = System.Guid;
using ComCustomXMLPart = Microsoft.Office.Core.CustomXMLPart;

namespace Dratanor.PowerPoint
{
    internal sealed class CustomerDataIdentifierMapper : IIdentifierMapper
    {
        private ComGuid CreateNewGuid(Microsoft.Office.Interop.PowerPoint.CustomerData com_customerData)
        {
            ComCustomXMLPart com_customXmlPart = com_customerData.Add();
            try
            {
                var idString = com_customXmlPart.Id;
                // For a part Id "{A}", this builds <dratanor pid="{A}"/>, which TryGetExistingId
                // later finds by its prefix.
                var xmlString = s_xmlStringPrefix + idString + s_xmlStringPostfix;

                com_customXmlPart.LoadXML(xmlString);

                // The "B" format accepts only the braced, hyphenated form. Any other Id throws
                // FormatException after the part has already been added and loaded.
                return ComGuid.ParseExact(idString, s_guidFormat);
            }
            finally
            {
                Marshal.IfComObjectThenRelease(com_customXmlPart);
            }
        }

        private bool TryGetExistingId(Microsoft.Office.Interop.PowerPoint.CustomerData com_customerData, out ComGuid guid)
        {
            // CustomerData indexes from 1. Count is read once, before the loop.
            for (int i = com_customerData.Count, ind = 1; ind <= i; ind++)
            {
                ComCustomXMLPart com_customXmlPart = com_customerData._Index(ind);
                try
                {
                    // Only the prefix is checked, and the first match wins. The pid value in the
                    // XML is never read; the part's Id is used instead.
                    if (com_customXmlPart.XML.StartsWith(s_xmlStringPrefix))
                    {
                        var idString = com_customXmlPart.Id;
                        guid = ComGuid.ParseExact(idString, s_guidFormat);

                        return true;
                    }
                }
                finally
                {
                    Marshal.IfComObjectThenRelease(com_customXmlPart);
                }
            }

            guid = ComGuid.Empty;
            return false;
        }

        public ComGuid GetOrCreateId(Microsoft.Office.Interop.PowerPoint.CustomerData com_customerData)
        {
            if (TryGetExistingId(com_customerData, out var guid))
                return guid;
            else
                return CreateNewGuid(com_customerData);
        }

        public ComGuid GetOrCreateId(Microsoft.Office.Interop.PowerPoint.CustomLayout com_customLayout)
        {
            if (com_customLayout == null)
                throw new ArgumentNullException("com_customLayout");

            var com_customerData = com_customLayout.CustomerData;
            try
            {
                return GetOrCreateId(com_customerData);
            }
            finally
            {
                Marshal.IfComObjectThenRelease(com_customerData);
            }
        }

        public ComGuid GetOrCreateId(Microsoft.Office.Interop.PowerPoint.Master com_master)
        {
            if (com_master == null)
                throw new ArgumentNullException("com_master");

            var com_customerData = com_master.CustomerData;
            try
            {
                return GetOrCreateId(com_customerData);
            }
            finally
            {
                Marshal.IfComObjectThenRelease(com_customerData);
            }
        }

        static string s_guidFormat = "B";

        static string s_xmlStringPostfix = @"""/>";
        /// <summary>
        /// This prefix is also the detection marker. Changing it leaves existing parts
        /// unrecognised, so new ones get added.
        /// </summary>
        static string s_xmlStringPrefix = @"<dratanor pid=""";
    }
}
