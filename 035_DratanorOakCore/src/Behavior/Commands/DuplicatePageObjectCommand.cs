/*
 * Carries the key of one page object to a scoped handler that copies it. The handler finds the
 * object in the current result and reserves a key for the copy. It then runs
 * DuplicatePageObjectsProcess with a one-entry map from the original's key to the copy's key and
 * position. Last, it finds the copy by that reserved key and runs a selection process for it. The
 * handler is registered under ICommandHandlerBase for this command, is marked for progress
 * visualization and requires the Duplication licence capability.
 */
using System.Collections.Immutable;
using Dratanor.Analytics;
using Dratanor.Data.DataServices;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Behavior.Commands
{
    /// <summary>
    /// Duplicates one page object on its page (the context menus' "Duplicate object").
    /// </summary>
    public sealed class DuplicatePageObjectCommand
    {
        public DuplicatePageObjectCommand(PageObjectKey pageObjectKey)
        {
            PageObjectKey = pageObjectKey;
        }

        public PageObjectKey PageObjectKey { get; }
    }

    /// <summary>
    /// The copy asks for the original's position, which the positioning service moves to the next
    /// free spot on the page; the copy is then the only selected object.
    /// </summary>
    [VisualizeProgress]
    [RequiredLicenseCapability(LicenseCapability.Duplication)]
    [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<DuplicatePageObjectCommand, ICommandContext>))]
    public sealed class DuplicatePageObjectCommandHandler : ICommandHandler<DuplicatePageObjectCommand, ICommandContext>
    {
        private readonly IUniqueKeyGenerator<DataServiceKey> _dataServiceKeyGenerator;
        private readonly IUniqueKeyGenerator<PageObjectKey> _pageObjectKeyGenerator;
        private readonly IPageObjectPositioning _pageObjectPositioning;
        private readonly IUniqueCloner<IPageObject> _pageObjectUniqueCloner;
        private readonly IResultInspector _resultInspector;

        public DuplicatePageObjectCommandHandler(IUniqueCloner<IPageObject> pageObjectUniqueCloner, IUniqueKeyGenerator<PageObjectKey> pageObjectKeyGenerator, IUniqueKeyGenerator<DataServiceKey> dataServiceKeyGenerator, IResultInspector resultInspector, IPageObjectPositioning pageObjectPositioning)
        {
            _pageObjectUniqueCloner = pageObjectUniqueCloner;
            _pageObjectKeyGenerator = pageObjectKeyGenerator;
            _dataServiceKeyGenerator = dataServiceKeyGenerator;
            _resultInspector = resultInspector;
            _pageObjectPositioning = pageObjectPositioning;
        }

        public void Execute(DuplicatePageObjectCommand command, ICommandContext ctx)
        {
            // An unknown key ends the command quietly, with no process run.
            var pageObjectResult = _resultInspector.FindPageObjectResult(command.PageObjectKey);
            if (pageObjectResult == null)
                return;

            // The key is reserved up front because it is the only handle for finding the copy once
            // the process has run.
            var newPageObject = new NewPageObject(_pageObjectKeyGenerator.GetNext(), pageObjectResult.PageObject.Position);
            // The cloner, the data service key generator and the positioning service are handed on
            // to the process, which does the copying.
            ctx.Run(new DuplicatePageObjectsProcess(ImmutableDictionary<PageObjectKey, NewPageObject>.Empty.Add(command.PageObjectKey, newPageObject), _pageObjectUniqueCloner, _dataServiceKeyGenerator, _pageObjectPositioning));

            // Looked up only after the process has run; if the copy is not found, the selection is
            // left as it was.
            var duplicate = _resultInspector.FindPageObjectResult(newPageObject.NewPageObjectKey);
            if (duplicate != null)
                ctx.Run(new SelectPageObjectsProcess(ImmutableList.Create(PageObjectSelectionFactory.Create(duplicate.PageObject))));
        }
    }
}
