/*
 * Builds a new tag from an AddTagCommand and attaches it to one page object. A fresh tag key is
 * drawn and the include and exclude filter arrays are cloned. The resulting Tag is wrapped in an
 * AddTagProcess, nested inside a ChangePageObjectProcess, and the command context runs it. The
 * handler keeps no state beyond its two injected services.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Analytics;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.TagProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

[RequiredLicenseCapability(LicenseCapability.EditData)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<AddTagCommand, ICommandContext>), false, "CommandHandlers")]
public sealed class AddTagCommandHandler : ICommandHandler<AddTagCommand, ICommandContext>
{
    private readonly IUniqueCloner<ImmutableArray<IFilter>> _uniqueCloner;
    private readonly IUniqueKeyGenerator<TagKey> _uniqueKeyGenerator;

    public AddTagCommandHandler(IUniqueCloner<ImmutableArray<IFilter>> uniqueCloner, IUniqueKeyGenerator<TagKey> uniqueKeyGenerator)
    {
        // Both dependencies are checked here, so a missing service fails when the handler is
        // constructed rather than later inside Execute.
        _uniqueCloner = uniqueCloner ?? throw new ArgumentNullException(nameof(uniqueCloner));
        _uniqueKeyGenerator = uniqueKeyGenerator ?? throw new ArgumentNullException(nameof(uniqueKeyGenerator));
    }

    public void Execute(AddTagCommand command, ICommandContext ctx)
    {
        // One key is requested per Execute call, before the filters are cloned or any process is
        // built.
        TagKey tagKey = _uniqueKeyGenerator.GetNext();

        //create clones of filters - there's no point in using the same IFilter instance in different places
        ImmutableArray<IFilter> includeFilters = _uniqueCloner.Clone(command.IncludeFilters);
        ImmutableArray<IFilter> excludeFilters = _uniqueCloner.Clone(command.ExcludeFilters);

        AddTagProcess addTagProcess = new AddTagProcess(new Tag(tagKey, command.InputText, FunctionalList.Create(includeFilters), FunctionalList.Create(excludeFilters)));
        // The tag process is applied only to the page object named by command.PageObjectKey.
        ChangePageObjectProcess<IModifiablePageObject> changePageObjectProcess = new ChangePageObjectProcess<IModifiablePageObject>(command.PageObjectKey, addTagProcess);

        ctx.Run(changePageObjectProcess);
    }
}
