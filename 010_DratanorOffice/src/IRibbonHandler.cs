using Dratanor.Office.Extensibility;
using Dratanor.Office.Extensibility.Interfaces;
using Dratanor.Office.Repurposing;
using System;
using System.Collections.Generic;
using System.Reactive;

namespace Dratanor.Office
{
    /// <summary>
    /// What the ribbon asks of the add-in: the markup to show and the answers to the host's named
    /// callbacks, each given the control id and the host's context object.
    /// </summary>
    public interface IRibbonHandler : INativeCustomRibbonCommandHandler, INativeRepurposedRibbonCommandHandler
    {
        IObservable<Unit> RibbonInvalidated { get; }

        IEnumerable<IElement> GetStructure();

        string GetLabel(string id, object com_context);
    }
}
