/*
 * Lets a decorator's auto-scale flag be changed fluently, keeping its concrete type.
 */
namespace Dratanor.Elements.Controls

{
public static class AutoScaleDecoratorExtensions

{
public static T WithAutoSizeMode<T>(this T self, bool isAutoSizeMode) where T : AutoScaleDecorator

{
return self.WithNode<T>(self.AutoScaleDecoratorNode.WithAutoScaleMode(isAutoSizeMode));
}
}
}
