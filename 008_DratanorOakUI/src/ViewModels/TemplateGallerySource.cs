/*
 * Loads template pointers from several sources at once and exposes them as TemplatePointerVM items
 * for binding. Load starts the progress tracker with the source count and runs every source
 * concurrently. Each finished source appends its pointers to the shared collection, which the
 * proxy collection maps to view models, then increments the tracker and raises change
 * notifications for StatusMessage and IsCompleted. Load can succeed only once, because the tracker
 * refuses a second start.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Dratanor.Library.MVVM;
using Dratanor.Library.Serializable.Collections;
using Dratanor.Logging;
using Dratanor.Oak.Core.Templates;
using Dratanor.UI.Collections;

namespace Dratanor.Oak.UI.ViewModels
{
    public sealed class TemplateGallerySource : ViewModelBase
    {
        private readonly ImmutableObservableCollection<ITemplatePointer> _sourceCollection;
        private readonly ITemplateResolverContainer _resolverContainer;
        private readonly ITemplatePreviewGeneratorFactory _previewGenerator;
        private readonly Tracker _tracker;

        public TemplateGallerySource(ITemplateResolverContainer resolverContainer,
            ITemplatePreviewGeneratorFactory previewGenerator)
        {
            _resolverContainer = resolverContainer ?? throw new ArgumentNullException(nameof(resolverContainer));
            _previewGenerator = previewGenerator ?? throw new ArgumentNullException(nameof(previewGenerator));
            _tracker = new Tracker();
            _sourceCollection = new ImmutableObservableCollection<ITemplatePointer>();
            var proxyCollection = new ProxyCollection<ITemplatePointer, TemplatePointerVM>(_sourceCollection, GenerateTemplateVM);
            Items = new WpfObservableCollection<TemplatePointerVM>(proxyCollection);
        }

        public bool IsCompleted
        {
            get
            {
                return _tracker.IsCompleted;
            }
        }

        public WpfObservableCollection<TemplatePointerVM> Items { get; }

        public string StatusMessage
        {
            get
            {
                return _tracker.GetStatusMessage();
            }
        }

        private TemplatePointerVM GenerateTemplateVM(ITemplatePointer pointer)
        {
            return new TemplatePointerVM(pointer, _resolverContainer, _previewGenerator);
        }

        private async Task LoadSource(ITemplateSource source)
        {
            try
            {
                var templates = await source.GetTemplates();
                _sourceCollection.AddRange(templates);
            }
            catch (Exception e)
            {
                Logger.Log(e);
                // A failing source is logged and rethrown, so the task returned by Load faults
                // while the other sources keep loading.
                throw;
            }
            finally
            {
                // Counts a source as done whether it succeeded or failed, so IsCompleted can
                // become true even after errors.
                _tracker.Increment();
                OnTrackerChanged();
            }
        }

        private void OnTrackerChanged()
        {
            OnPropertyChanged(nameof(StatusMessage));
            OnPropertyChanged(nameof(IsCompleted));
        }

        public Task Load(ImmutableArray<ITemplateSource> sources)
        {
            _tracker.Start(sources.Length);
            OnTrackerChanged();

            // ToImmutableArray starts every LoadSource straight away, and WhenAll completes once
            // all of them have finished. With an empty array, Start(0) already makes IsCompleted
            // true and the task completes at once.
            return Task.WhenAll(sources.Select(LoadSource).ToImmutableArray());
        }

        /// <summary>
        /// Counts finished sources against a target; a _target of -1 means Start has not been
        /// called yet.
        /// </summary>
        private sealed class Tracker
        {
            private int _target = -1;
            private int _current;

            public int Current
            {
                get
                {
                    return _current;
                }
            }

            public bool IsCompleted
            {
                get
                {
                    return _target != -1 && (_current >= _target);
                }
            }

            public int Target
            {
                get
                {
                    return _target != -1 ? _target : 0;
                }
            }

            public string GetStatusMessage()
            {
                // Both fields are copied first, so the checks and the message use the same values.
                // Example: with target 3, current 1 gives Loading (1/3 sources completed) and
                // current 3 gives Loading completed (3 sources).
                int current = _current;
                int target = _target;

                if (target < 0)
                {
                    return "Waiting to load";
                }

                if (current < target)
                {
                    return $"Loading ({current}/{target} sources completed)";
                }

                return $"Loading completed ({target} sources)";
            }

            public int Increment()
            {
                if (_target == -1) throw new InvalidOperationException("Cannot call increment before the tracker is started");
                // Uses Interlocked because source completions may run concurrently, and a plain ++
                // could lose counts.
                return Interlocked.Increment(ref _current);
            }

            public void Start(int target)
            {
                if (target < 0)
                    throw new ArgumentOutOfRangeException("target", "Must be greater than or equal to zero");

                if (_target != -1)
                    throw new InvalidOperationException("Cannot start the tracker more than once");

                _target = target;
            }
        }
    }
}
