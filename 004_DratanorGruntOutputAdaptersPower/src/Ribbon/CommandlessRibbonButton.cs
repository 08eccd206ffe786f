using Dratanor.Foundation;
using Dratanor.Library.Meta;
using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon
{
    public class CommandlessRibbonButton : IRibbonCommandlessButton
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

        public AbstractIcons? Icon { get; }
        public string Id { get; }
        public Maybe<string> KeyTip { get; }
        public string Name { get;  }
    }
}
