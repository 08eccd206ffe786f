/*
 * Keeps WPF drop-down menus and popups opening with standard alignment by resetting a private
 * static SystemParameters field through reflection. While a configuration flag is on, the reset
 * runs at once and after every SystemParameters static property change; Dispose ends this.
 */
using System;
using System.ComponentModel;
using System.Reactive;
using System.Reactive.Linq;
using System.Reflection;
using System.Windows;
using Dratanor.Oak.Core.Configuration;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Services
{
    public sealed class ForceDropMenuAlignmentService : IForceDropMenuAlignmentService, IDisposable
    {
        private readonly IConfiguration _configuration;
        private IDisposable _subscription;

        public ForceDropMenuAlignmentService(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        private static void EnsureStandardPopupAlignment()
        {
            var droppedPopupAlignmentField = typeof(SystemParameters).GetField("_menuDropAlignment", BindingFlags.Static | BindingFlags.NonPublic);
            // The field is written only when the public value reports true; if reflection finds no
            // such field, alignment stays unchanged.
            if (SystemParameters.MenuDropAlignment && droppedPopupAlignmentField != null)
            {
                droppedPopupAlignmentField.SetValue(null, false);
            }
        }

        private IObservable<Unit> StaticChange(bool enabled)
        {
            // An empty stream means Switch drops any earlier event subscription, so no further
            // resets happen.
            if (!enabled)
                return Observable.Empty<Unit>();
            // StartWith makes the reset run immediately, before any property change arrives.
            return Observable.FromEventPattern<PropertyChangedEventHandler, PropertyChangedEventArgs>(
                e => SystemParameters.StaticPropertyChanged += e,
                e => SystemParameters.StaticPropertyChanged -= e)
                .Select(_ => Unit.Default)
                .StartWith(Unit.Default);
        }

        public void Dispose()
        {
            _subscription?.Dispose();
        }

        public void EnsureDropMenuAlignment()
        {
            // Switch keeps only the stream for the latest flag value.
            _subscription = _configuration.IsEnabledObservable("ForceDropDownMenuAlignment")
                .Select(enabled => StaticChange(enabled))
                .Switch()
                .Subscribe(_ => EnsureStandardPopupAlignment());
        }
    }
}
