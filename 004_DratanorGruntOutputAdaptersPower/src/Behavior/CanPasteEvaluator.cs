/*
 * Decides whether paste is allowed by combining three live inputs into one boolean stream: the
 * kind of content on the clipboard, the "PasteFromExcel" switch, and whether the application state
 * grants the Create capability. The constructor builds that stream once and subscribes to it. Each
 * answer is cached in _canExecute, so CanExecute() is a plain field read, and CanExecuteChanged is
 * raised after every emission. The explicit Oak.Core.Evaluators.ICommandEvaluator.CanExecute
 * property returns the same stream with repeated values removed, and Dispose ends only the
 * constructor's own subscription.
 */
using System;
using System.Reactive.Linq;
using Dratanor.Foundation;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.WebApi.Models;
using Dratanor.Events;
using System.Reactive.Disposables;
using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    /// <summary>
    /// Enables paste only for clipboard content it recognises, gated by the Create licence
    /// capability and the "PasteFromExcel" switch.
    /// </summary>
    public class CanPasteEvaluator : ICommandEvaluator, ICanPasteEvaluator, IDisposable
    {
        private readonly IDisposable _subscription;
        private readonly IObservable<bool> _canPaste;

        public CanPasteEvaluator(
            IClipboardService clipboardService,
            IConfiguration configuration,
            IApplicationStateManager applicationStateManager)
        {
            // Until each of the three sources has produced a value, CombineLatest emits nothing,
            // so CanExecute() keeps its default false.
            _canPaste = ObserveParameters(clipboardService, configuration, applicationStateManager).Select(CanPaste);
            // _canPaste is not deduplicated on this path, so CanExecuteChanged can be raised with
            // an unchanged answer. For example, content moving from Grunt to Excel while both
            // flags are true yields true twice.
            _subscription = _canPaste.Subscribe(OnCanExecuteChanged);
        }

        /// <summary>
        /// The same answer as a stream, for the evaluator resolvers of the core's commands.
        /// </summary>
        IObservable<bool> Oak.Core.Evaluators.ICommandEvaluator.CanExecute => _canPaste.DistinctUntilChanged();

        public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged => _canExecuteChanged.Get();

        /// <summary>
        /// Example: Excel content with the switch off and Create allowed gives false, while Grunt
        /// content with the same flags gives true.
        /// </summary>
        private bool CanPaste(Parameters input)
        {
            // Excel content needs both the capability and the switch; Grunt content needs only the
            // capability; anything else is never pasteable.
            return input.Content switch
            {
                ClipboardContent.Grunt => input.AllowCreate,
                ClipboardContent.Excel => input.AllowCreate && input.PasteAsGrunt,
                _ => false
            };
        }

        private static IObservable<bool> ObserveAllowCreate(IApplicationStateManager applicationStateManager)
        {
            // DistinctUntilChanged drops state changes that leave the Create capability as it was,
            // so they do not feed a new combination.
            return applicationStateManager.StateChanged
                .Select(x => x.HasLicenseCapability(LicenseCapability.Create))
                .DistinctUntilChanged();
        }

        private static IObservable<ClipboardContent> ObserveClipboardData(IClipboardService clipboardService)
        {
            // StartWith seeds the stream with the content read here, at construction, so the first
            // combination does not wait for a clipboard change.
            return clipboardService.ClipboardChanged
                .StartWith(clipboardService.Content)
                .DistinctUntilChanged();
        }

        private static IObservable<Parameters> ObserveParameters(
            IClipboardService clipboardService,
            IConfiguration configuration,
            IApplicationStateManager applicationStateManager)
        {
            // Each new value from any source is paired with the latest values of the other two
            // into a fresh Parameters record.
            return ObserveClipboardData(clipboardService).CombineLatest(ObservePasteAsGrunt(configuration),
                ObserveAllowCreate(applicationStateManager),
                (content, pasteAsGrunt, allowCreate) => new Parameters(content, pasteAsGrunt, allowCreate));
        }

        private static IObservable<bool> ObservePasteAsGrunt(IConfiguration configuration)
        {
            return configuration.IsEnabledObservable("PasteFromExcel");
        }

        private void OnCanExecuteChanged(bool canExecute)
        {
            // The value is stored before the event is raised, so a handler calling CanExecute()
            // sees the new answer.
            _canExecute = canExecute;
            _canExecuteChanged.Raise(this, EventArgs.Empty);
        }

        public bool CanExecute() => _canExecute;

        public void Dispose()
        {
            // Streams already handed out through the explicit CanExecute property have their own
            // subscriptions and are not ended here.
            _subscription.Dispose();
        }

        private record Parameters(ClipboardContent Content, bool PasteAsGrunt, bool AllowCreate);

        private EventSource<ICommandEvaluator, EventArgs> _canExecuteChanged;
        private bool _canExecute;
    }
}
