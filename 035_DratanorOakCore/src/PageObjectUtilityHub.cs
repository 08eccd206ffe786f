/*
 * Holds one page object's latest result and pushes new results to subscribers through a
 * ResultProvider that starts from the result given at construction. On a project change, the
 * owning collection calls HandleProjectChanged with this object's new result. A result with equal
 * data is ignored; any other result replaces the stored one and is broadcast unless it is an error
 * result. PageObject always reads the stored result, so it follows every replacement, error
 * results included.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Tracking;

namespace Dratanor.Oak.Core
{
    /// <summary>
    /// A hub handling interactions to a page object. This can be though of as a controller, where
    /// the page object is the model.
    /// </summary>
    public sealed class PageObjectUtilityHub
    {
        /// <summary>
        /// The result generator used by the pipeline.
        /// </summary>
        private readonly ResultProvider<IPageObjectResult> _resultProvider;

        /// <summary>
        /// The page object result.
        /// </summary>
        private IPageObjectResult _pageObjectResult;

        /// <summary>
        /// Creates an instance.
        /// </summary>
        /// <param name="pageObjectResult">The page object result.</param>
        /// <param name="dataServiceManager">The data service manager.</param>
        /// <param name="modifierUtilities">A subset of utilities for modifiers.</param>
        /// <exception cref="ArgumentNullException">Thrown if any parameter is null.</exception>
        public PageObjectUtilityHub(IPageObjectResult pageObjectResult,
                                    DataServiceManager dataServiceManager,
                                    IModifierUtilities modifierUtilities)
        {
            // The parameter names are passed as string literals rather than nameof, so renaming a
            // parameter does not update the exception's message.
            _pageObjectResult = pageObjectResult ?? throw new ArgumentNullException("pageObjectResult");
            DataServiceManager = dataServiceManager ?? throw new ArgumentNullException("dataServiceManager");
      
            // The provider is created with the first result; later results reach it only through
            // Broadcast in HandleProjectChanged.
            _resultProvider = new ResultProvider<IPageObjectResult>(pageObjectResult);
        }

        /// <summary>
        /// The data service manager.
        /// </summary>
        public DataServiceManager DataServiceManager { get; }

        /// <summary>
        /// The pageObject.
        /// </summary>
        public IPageObject PageObject => _pageObjectResult.PageObject;

        /// <summary>
        /// The page object result provider.
        /// </summary>
        public ResultProvider<IPageObjectResult> ResultProvider => _resultProvider;

    

        /// <summary>
        /// Handles project changed.
        /// </summary>
        /// <param name="projectResult">The project result.</param>
        /// <param name="pageResult">The page result.</param>
        /// <param name="pageObjectResult">The page object result.</param>
        internal void HandleProjectChanged(ProjectResult projectResult, PageResult pageResult, IPageObjectResult pageObjectResult)
        {
            // The comparison is by data, not by reference, so a rebuilt result with the same
            // content causes no store and no broadcast.
            if (_pageObjectResult.IsDataEqual(pageObjectResult))
            {
                return;
            }

          
            // Stored before the error check, so PageObject reflects even a result that is not
            // broadcast.
            _pageObjectResult = pageObjectResult;

            // An error result is kept but not broadcast, so subscribers hold the last non-error
            // result until a later valid one arrives.
            if (_pageObjectResult is ErrorPageObjectResult)
            {
                return;
            }

            _resultProvider.Broadcast(pageObjectResult);
        }
   
        
    }
}
