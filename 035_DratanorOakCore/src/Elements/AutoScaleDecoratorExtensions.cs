/*
 * Generic helpers that return a copy of an AutoScaleDecorator, or of a subclass, with the
 * auto-scale flag or the sizes replaced, keeping the caller's static type.
 */
using Dratanor.Elements;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.Elements;

public static class AutoScaleDecoratorExtensions
{
  public static T WithAutoScaleMode<T>(this T self, bool autoScaleMode) where T : AutoScaleDecorator
  {
    return self.WithNode<T>(self.AutoScaleDecoratorNode.WithAutoScaleMode(autoScaleMode));
  }

  public static T WithSizes<T>(this T self, ModableLength width, ModableLength height) where T : AutoScaleDecorator
  {
    return self.WithNode<T>(self.AutoScaleDecoratorNode.WithSize(width, height));
  }
}
