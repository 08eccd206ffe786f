using System;
using Dratanor.Data.DataServices;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.Behavior
{
    /// <summary>
    /// Command to insert new page object (usually Table or Graph) on a page and to modify the modifiers and data service of that object.
    /// </summary>
    public sealed class InsertPageObjectAndSetModifiersAndDataServiceCommand
    {
        /// <summary>
        /// Create a new <see cref="InsertPageObjectAndSetModifiersAndDataServiceCommand"/>
        /// </summary>
        /// <param name="page">The page to insert the table or graph on. </param>
        /// <param name="commandProcessor">Command processor for working with data modifying commands </param>
        /// <param name="documentUtilties">Document utilties </param>
        /// <param name="documentInteractionHub">Interaction hub </param>
        /// <param name="pageObjectFactory">The page object factory. Typically, the page object is either a table object or a graph object. </param>
        /// <param name="modifiers">The new modifiers to use on the page object. </param>
        /// <param name="getDataService">The <see cref="IDataService"/> to set on the new page object. </param>
        /// <param name="modifierRenewal">Should all modifiers be replaced through the UI?</param>
        /// <param name="dataServiceEmbeddedness">Should the data service be embedded or loaded from an external source?</param>
        public InsertPageObjectAndSetModifiersAndDataServiceCommand(Page page, IHistoryCommandProcessor commandProcessor, DocumentUtilityHub documentUtilties, DocumentInteractionHub documentInteractionHub, Func<TableObject> pageObjectFactory, ModifierCollection modifiers, Func<IDataService> getDataService, ModifierRenewal modifierRenewal, DataServiceEmbeddedness dataServiceEmbeddedness)
        {
            // All references except the modifiers are required; the modifiers are stored as given,
            // and a null page throws only after the other checks pass.
            DocumentUtilties = documentUtilties ?? throw new ArgumentNullException(nameof(documentUtilties));
            DocumentInteractionHub = documentInteractionHub ?? throw new ArgumentNullException(nameof(documentInteractionHub));
            PageObjectFactory = pageObjectFactory ?? throw new ArgumentNullException(nameof(pageObjectFactory));
            Modifiers = modifiers;
            GetDataService = getDataService ?? throw new ArgumentNullException(nameof(getDataService));
            ModifierRenewal = modifierRenewal;
            DataServiceEmbeddedness = dataServiceEmbeddedness;
            CommandProcessor = commandProcessor ?? throw new ArgumentNullException(nameof(commandProcessor));
            Page = page ?? throw new ArgumentNullException(nameof(page));
        }
        /// <summary>
        /// command processor for working with data modifying commands
        /// </summary>
        public IHistoryCommandProcessor CommandProcessor { get; }
        /// <summary>
        /// Should the data service be embedded or loaded from an external source?
        /// </summary>
        public DataServiceEmbeddedness DataServiceEmbeddedness { get; }
        /// <summary>
        /// Hub that contains command service and selection utility
        /// </summary>
        public DocumentInteractionHub DocumentInteractionHub { get; }
        /// <summary>
        /// Document utilities
        /// </summary>
        public DocumentUtilityHub DocumentUtilties { get; }
        /// <summary>
        /// Get the <see cref="IDataService"/> to set on the new page object.
        /// </summary>
        public Func<IDataService> GetDataService { get; }
        /// <summary>
        /// Should all modifiers be replaced through the UI?
        /// </summary>
        public ModifierRenewal ModifierRenewal { get; }
        /// <summary>
        /// The new modifiers to use on the page object. 
        /// </summary>
        public ModifierCollection Modifiers { get; }
        /// <summary>
        /// Page object factory. Typically the page object is either a table object or a graph object.
        /// </summary>
        public Func<TableObject> PageObjectFactory { get; }
        /// <summary>
        /// The page to insert the table or graph on.
        /// </summary>
        public Page Page { get; }
    }
}
