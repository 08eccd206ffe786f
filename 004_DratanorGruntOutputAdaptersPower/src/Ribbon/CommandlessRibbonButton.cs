using Dratanor.Foundation;
using Dratanor.Library.Meta;
using System;
using System.Reactive.Linq;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon
{
    /// <summary>
    /// A button that only opens its menu: always enabled, never invalidated, and a click runs
    /// nothing (the help and support menu's button).
    /// </summary>
    public class CommandlessRibbonButton : IRibbonCommandlessButton, Office.Augmentation.Extensibility.IRibbonButton
    {
        /// <summary>
        /// Id and name are required; icon and key tip may be absent.
        /// </summary>
        public CommandlessRibbonButton(string id, string name, AbstractIcons? icon, Maybe<string> keyTip)
        {
            Id = id ?? throw new ArgumentNullException(nameof(id));
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Icon = icon;
            KeyTip = keyTip;
        }

        public bool Enabled => true;
        public AbstractIcons? Icon { get; }
        public string Id { get; }
        public IObservable<string> Invalidated => Observable.Never<string>();
        public Maybe<string> KeyTip { get; }
        string Office.Augmentation.Extensibility.IRibbonButton.KeyTip => KeyTip.GetValueOrDefault();
        public string Name { get;  }
        public string ScreenTip => null;
        public string SuperTip => null;

        public void Click()
        {
        }
    }
}
