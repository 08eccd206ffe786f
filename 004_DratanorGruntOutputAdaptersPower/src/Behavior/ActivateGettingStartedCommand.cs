/*
 * A command that carries a PowerPoint adapter, and a handler that passes that adapter to an
 * injected user guide's Start method when the command is executed.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.PowerPoint.Augmentation;
using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
   public sealed class StartGettingStartedCommand 
   {
      public StartGettingStartedCommand(PowerPointAdapter adapter)
      {
         // A null adapter is rejected here, so the handler never reads a null Adapter.
         Adapter = adapter ?? throw new ArgumentNullException(nameof(adapter));
      }

      public PowerPointAdapter Adapter { get; }
   }

   public sealed class StartGettingStartedCommandHandler : ICommandHandler<StartGettingStartedCommand>
   {
      private readonly IUserGuide _userGuide;

      public StartGettingStartedCommandHandler(IUserGuide userGuide) {
         _userGuide = userGuide ?? throw new ArgumentNullException(nameof(userGuide));
      }

      public void Execute(StartGettingStartedCommand command) {
         _userGuide.Start(command.Adapter);
      }
   }
}
