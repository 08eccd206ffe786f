using System;
using Microsoft.Office.Interop.PowerPoint;

using ComGuid = System.Guid;

namespace Dratanor.PowerPoint
{
    /// <summary>
    /// Returns a stable identifier for a layout or master, creating it on first request.
    /// </summary>
    internal interface IIdentifierMapper
    {
        ComGuid GetOrCreateId(CustomLayout com_customLayout);

        ComGuid GetOrCreateId(Master comObject);
    }
}
