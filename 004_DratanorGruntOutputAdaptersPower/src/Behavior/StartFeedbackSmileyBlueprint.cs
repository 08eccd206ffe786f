/*
 * Two ribbon feedback buttons share an abstract base that fixes the handler. Every CreateHandler
 * call bakes a new StartFeedbackSmileyCommand, so the subclasses differ only in label and icon.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
  public abstract class StartFeedbackSmileyBlueprintBase : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider
  {
    public abstract string Name { get; }

    /// <summary>
    /// Virtual, with Smiley as the default. The short "Feedback" variant keeps this default, while
    /// the full variant overrides it with SendSmiley.
    /// </summary>
    public virtual Library.Meta.AbstractIcons Icon => Library.Meta.AbstractIcons.Smiley;
  
    public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
      => args.Commands.Bake(new StartFeedbackSmileyCommand());
  }

  public sealed class StartFeedbackSmileyShortBlueprint : StartFeedbackSmileyBlueprintBase
  {
    public override string Name => "Feedback";
  }

  public sealed class StartFeedbackSmileyBlueprint : StartFeedbackSmileyBlueprintBase
  {
    /// <summary>
    /// Replaces the base Smiley icon; the handler stays the one built by the base class.
    /// </summary>
    public override Library.Meta.AbstractIcons Icon => Library.Meta.AbstractIcons.SendSmiley;

    public override string Name => "Send a smile";
  }

  public class StartFeedbackSmileyCommand
  {
  }
}
