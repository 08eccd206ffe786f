/*
 * Ribbon button contract with display text and icon, optional key tip, screen tip and super tip,
 * an enabled flag, a Click action, and an Invalidated stream of strings.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Library.Meta;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon
{
   public interface IRibbonButton
   {
      bool Enabled { get; }
      AbstractIcons? Icon { get; }

      string Id { get; }

      IObservable<string> Invalidated { get; }

      Maybe<string> KeyTip { get; }
      string Name { get; }
      Maybe<string> ScreenTip { get; }
      Maybe<string> SuperTip { get; }

      void Click();
   }
}
