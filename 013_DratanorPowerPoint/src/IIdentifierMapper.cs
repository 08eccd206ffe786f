/*
 * Contract for getting, or creating on first use, a GUID that identifies a PowerPoint custom
 * layout or master.
 */
using System;
using Microsoft.Office.Interop.PowerPoint;

using ComGuid = System.Guid;

namespace Dratanor.PowerPoint
{
    internal interface IIdentifierMapper
    {
        ComGuid GetOrCreateId(Microsoft.Office.Interop.PowerPoint.CustomLayout com_customLayout);

        ComGuid GetOrCreateId(Microsoft.Office.Interop.PowerPoint.Master comObject);
    }
}
