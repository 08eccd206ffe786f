/*
 * Ribbon toggle whose pressed state mirrors the "VisualPageObjectInsertion" configuration flag,
 * with all other members delegated to a wrapped SimpleRibbonButton.
 */
using System;
using System.Reactive.Linq;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Oak.Core.Configuration;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon
{
    public sealed class ImprovedInsertionToggleButton : IRibbonToggleButton, IRibbonButton
    {
        private readonly SimpleRibbonButton _button;
        private readonly IConfiguration _configuration;

        public ImprovedInsertionToggleButton(string id, string name, IOfficeAction buttonAction, AbstractIcons icon, string screenTip, string superTip, string keyTip, IConfiguration configuration)
        {
            _configuration = configuration;
            _button = new SimpleRibbonButton(id, name, buttonAction, icon, screenTip, superTip, keyTip);
        }

        public bool Enabled => _button.Enabled;

        public AbstractIcons? Icon => _button.Icon;

        public string Id => _button.Id;

        /// <summary>
        /// Every flag notification becomes this button's Id, merged with the wrapped button's own
        /// invalidations, so the ribbon re-reads IsPressed after a settings change.
        /// </summary>
        public IObservable<string> Invalidated => Observable.Merge(_button.Invalidated, _configuration.IsEnabledObservable("VisualPageObjectInsertion").Select(_ => Id));

        /// <summary>
        /// Read on each query rather than cached; must use the same key as Invalidated to stay in
        /// step with its refreshes.
        /// </summary>
        public bool IsPressed => _configuration.IsEnabled("VisualPageObjectInsertion");

        public string KeyTip => _button.KeyTip;

        public string Name => _button.Name;

        public string ScreenTip => _button.ScreenTip;

        public string SuperTip => _button.SuperTip;

        public void Click()
        {
            // Only delegates; this class never changes the flag.
            _button.Click();
        }
    }
}
