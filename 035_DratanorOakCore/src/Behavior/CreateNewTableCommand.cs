using System;
using System.Collections.Immutable;
using Dratanor.Data;
using Dratanor.Data.DataServices;
using Dratanor.Data.Extensions;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Readers;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.References;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Oak.Core.Behavior
{
    /// <summary>
    /// Create a new table object on the current table, with a new data service.
    /// </summary>
    public sealed class CreateNewTableCommand
    {
        /// <summary>
        /// Creates a new <see cref="CreateNewTableCommand"/>
        /// </summary>
        /// <param name="uiManager">The current user interface manager</param>
        public CreateNewTableCommand(IUIManager uiManager)
        {
            UiManager = uiManager ?? throw new ArgumentNullException(nameof(uiManager));
        }
        /// <summary>
        /// The current user interface manager.
        /// </summary>
        public IUIManager UiManager { get; }

    }

    /// <summary>
    /// Provides methods to execute <see cref="CreateNewTableCommand"/>
    /// </summary>
    public sealed class CreateNewTableCommandHandler : ICommandHandler<CreateNewTableCommand>
    {
        private readonly ICommandHandler<InsertPageObjectAndSetModifiersAndDataServiceCommand> _innerHandler;
        /// <summary>
        /// Creates a new <see cref="CreateNewTableCommandHandler"/>
        /// </summary>
        /// <param name="innerHandler">Handler to do the inner command</param>
        public CreateNewTableCommandHandler(ICommandHandler<InsertPageObjectAndSetModifiersAndDataServiceCommand> innerHandler)
        {
            _innerHandler = innerHandler ?? throw new ArgumentNullException(nameof(innerHandler));
        }
        /// <summary>
        /// Execute the command.
        /// </summary>
        /// <param name="command">The command. </param>
        public void Execute(CreateNewTableCommand command)
        {
            // The factory runs only when the inner handler calls it, so random sample data is read
            // and stamped with the current UTC time at that moment, under a unique key.
            Func<IDataService> dataServiceFunc = () =>
            {
                CompositeData data = new CompositeData(new ExternalOverridableData(new ExternalData(RandomDataReader.Instance.Read().ToDenseDataStorage(), DateTime.UtcNow)));
                RandomDataService dataService = new RandomDataService(DataServiceKey.CreateUnique(), data);
                return dataService;
            };
            // Each call creates a table with a fresh unique key.
            Func<TableObject> pageObjectFactory = () =>
            {
                return TableObject.Create(PageObjectKey.CreateUnique());
            };

            Session session = command.UiManager.Session;
            DocumentInteractionHub documentInteraction = session.Interaction;
            DocumentUtilityHub managerHub = session.ManagerHub;
            IHistoryCommandProcessor commandProcessor = session.HistoryCommandProcessor;
            // No modifiers are supplied, and both the modifiers and the data service embedding are
            // kept as they are, on the window's active page.
            InsertPageObjectAndSetModifiersAndDataServiceCommand innerCommand = new InsertPageObjectAndSetModifiersAndDataServiceCommand(command.UiManager.Window.ActivePage, commandProcessor, managerHub, documentInteraction, pageObjectFactory, ModifierCollection.Empty, dataServiceFunc, ModifierRenewal.Keep, DataServiceEmbeddedness.Keep);
            _innerHandler.Execute(innerCommand);

        }
    }
}
