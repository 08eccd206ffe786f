/*
 * Carries a presentation and a language as a history command, and its handler applies that
 * language to the presentation. The handler makes sure a history step exists before changing
 * anything, then calls SetLanguage. Any exception from that call is rethrown as a
 * UserViewableException with user-facing text and the original exception as its inner exception.
 */
using Dratanor.Library;
using Dratanor.Oak.Composition;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Logging;
using Dratanor.Oak.Core;
using System;
using Dratanor.Library.Functional;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Office.Augmentation;
using Dratanor.Oak.Core.Exceptions;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public sealed class SetLanguageHistoryCommand
    {
        public SetLanguageHistoryCommand(IPresentation presentation, Language language)
        {
            Presentation = presentation;
            Language = language;
        }

        public Language Language { get; }

        public IPresentation Presentation { get; }
    }

    public sealed class SetLanguageHistoryCommandHandler : IHistoryCommandHandler<SetLanguageHistoryCommand>
    {
        public void Execute(SetLanguageHistoryCommand command, IHistoryCommandContext ctx)
        {
            var presentation = command.Presentation;
            var language = command.Language;

            // Called before the change so the language update falls within a history step.
            ctx.EnsureHistoryStep();
            try
            {
                presentation.SetLanguage(language);
            }
            catch (Exception e)
            {
                throw new UserViewableException(
                    Guid.Parse("{f78c7bbc-d1cf-4250-891a-72f21eac2db0}"),
                    "Grunt was unable to update the language on some of your shapes. Please try again.",
                    "Grunt could not set the language for some of your objects",
                    true,
                    e);
            }
        }
    }
}
