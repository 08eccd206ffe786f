/*
 * Describes ribbon buttons that carry only display data (icon, id, key tip and name), with no
 * click action or enabled flag. Also declares the identifiable factory that creates one from
 * StatefulCommandHandlerFactoryArgs.
 */
using Dratanor.Foundation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Library.Meta;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon
{
   #region PUBLIC API
   public interface IRibbonCommandlessButton
   {
      AbstractIcons? Icon { get; }
      string Id { get; }
      Maybe<string> KeyTip { get; }
      string Name { get; }
   }
   #endregion


   public interface IRibbonCommandlessButtonFactory : IIdentifiableElementFactory
   {
      IRibbonCommandlessButton Create(StatefulCommandHandlerFactoryArgs args);
   }
}
