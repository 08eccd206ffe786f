/*
 * Inserts a template into the project by turning it into a command that runs through the stateful
 * command handler container. Only page object resource data templates are handled. Each becomes an
 * insert command that keeps the embed state and breaks the data link, and the command is baked and
 * executed at once.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DataConnections;
using System;

namespace Dratanor.Oak.Core.Templates
{
    public sealed class TemplateInsertionService : ITemplateInsertionService
    {
        private readonly IStatefulCommandHandlerContainer _commands;

        public TemplateInsertionService(IStatefulCommandHandlerContainer commands)
        {
            _commands = commands ?? throw new ArgumentNullException(nameof(commands));
        }

        public void InsertTemplate(ITemplate template)
        {
            if (template == null)
            {
                throw new ArgumentNullException(nameof(template));
            }

            // Any other template type falls through to the NotSupportedException below, whose
            // message names the runtime type.
            if (template is PageObjectResourceDataTemplate pageObject)
            {
                InsertPageObjectFromResourceDataCommand command = new InsertPageObjectFromResourceDataCommand(pageObject.ResourceData, DataServiceEmbedState.Keep, DataServiceLinkOptions.BreakLink);
                // The container bakes the command and it is executed immediately; nothing is
                // returned to the caller.
                _commands.Bake(command).Execute();
                
                return;
            }

            throw new NotSupportedException($"The template type is not supported: [{template.GetType()}]");
        }
    }
}
