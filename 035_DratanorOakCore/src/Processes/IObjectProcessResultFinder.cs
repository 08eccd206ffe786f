/*
 * Looks up results produced by processing objects, namely modifier results, page object results,
 * page results and render results, each wrapped in Maybe, plus arrange data for a plot's vectors.
 */
using System.Collections.Generic;
using Dratanor.Elements.Results;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Processes.Observers;

namespace Dratanor.Oak.Core.Processes
{
    public interface IObjectProcessResultFinder
    {
        Maybe<ModifierResult> FindModifierResult(ModifierKey modifierKey);

        Maybe<IPageObjectResult> FindPageObjectResult(PageObjectKey pageObjectKey);

        Maybe<T> FindPageObjectResult<T>(PageObjectKey pageObjectKey)
          where T : class, IPageObjectResult;

        Maybe<PageResult> FindPageResult(PageKey key);

        /// <summary>
        /// This overload accepts a nullable page key.
        /// </summary>
        Maybe<PageResult> FindPageResult(PageKey? key);

        Maybe<RenderResult> FindRenderResult(PageObjectKey pageObjectKey);

        IEnumerable<PlotVectorArrangeData> FindVectorArrangeDataForPlot(PlotDefinitionKey plotDefinitionKey);
        /// <summary>
        /// Unlike the Find methods, this returns the modifier directly rather than a Maybe.
        /// </summary>
        IModifier GetModifier(ModifierKey modifierKey);
    }
}
