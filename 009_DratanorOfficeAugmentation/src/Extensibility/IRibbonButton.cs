/*
 * A ribbon button exposes its enabled state, optional icon, identifier, labels and tips, a stream
 * of invalidation strings, and a click action.
 */
using System;

using Dratanor.Library.Meta;

namespace Dratanor.Office.Augmentation.Extensibility
{
    public interface IRibbonButton
    {
        Boolean Enabled { get; }

        AbstractIcons? Icon { get; }

        String Id { get; }

        IObservable<String> Invalidated { get; }

        String KeyTip { get; }

        String Name { get; }

        String ScreenTip { get; }

        String SuperTip { get; }

        void Click();
    }
}
