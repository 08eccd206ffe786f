/*
 * A process that applies the design key fixed at construction to each input page object through
 * WithDesign.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Processes;

public sealed class SetDesignProcess(DesignKey design) : IProcess<IDesignPageObject, IDesignPageObject>
{
    readonly DesignKey _design = design;

    public IDesignPageObject Resolve(IDesignPageObject input) => input.WithDesign(_design);
}
