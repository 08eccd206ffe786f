/*
 * Builds the read-only list entry for a filter attached to a page object. The entry has an edit
 * command, a remove command and a hover preview. Create picks the entry type and its label from
 * the filter's concrete class and from the session pipeline's last result, then passes both
 * commands to a constructor. The constructor wires preview begin and end to push onto the UI
 * manager's highlight pipeline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Dratanor.Foundation;
using Dratanor.Library.Commands;
using Dratanor.Library.Meta;
using Dratanor.Library.Serializable.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.Processes.Highlighting;
using Dratanor.Oak.Core.Services;
using Dratanor.Oak.UI.Commands;
using Dratanor.UI.Interfaces;
using NavigationCommands = Dratanor.Oak.UI.Commands.NavigationCommands;

namespace Dratanor.Oak.UI.ViewModels
{
    public class FilterImmutableReferenceVM : ReferenceVM
    {
        /// <summary>
        /// Taken from the UI manager once. Preview begin and end both push onto this same pipeline,
        /// so an end replaces whatever highlight the begin set.
        /// </summary>
        private readonly Core.Processes.Highlighting.IHighlightPipeline _highlightManager;

        public FilterImmutableReferenceVM(IUIManager uiManager, IUICommand primaryCommand,
            IUICommand secondaryCommand, PageObjectKey pageObjectKey, IFilter filter)
            : base(primaryCommand, secondaryCommand, Enumerable.Empty<IUICommand>())
        {
            if (uiManager == null) throw new ArgumentNullException(nameof(uiManager));
            if (filter == null) throw new ArgumentNullException(nameof(filter));
            _highlightManager = uiManager.HighlightPipeline;

            PreviewBeginCommand = new RelayCommand(() =>
            {
                // Only syntax filters can give their matches as a selector. For any other filter,
                // preview begin does nothing, though preview end still pushes the empty highlight.
                if (!(filter is ISyntaxFilter syntaxFilter)) return;
                var selector = syntaxFilter.GetSelector();
                _highlightManager.Push(
                    PageHighlight.Highlight(new SelectorHighlight(selector, pageObjectKey)));
            });

            PreviewEndCommand =
                new RelayCommand(() => _highlightManager.Push(PageHighlight.Empty));
        }

        public override ICommand PreviewBeginCommand { get; }
        public override ICommand PreviewEndCommand { get; }

        /// <summary>
        /// A ModifierFilter whose key is found in the last result yields a
        /// ModifierFilterReferenceVM labelled with the resolved modifier name. A TagFilter whose
        /// page object is missing or not modifiable falls through to the generic entry named by
        /// filter.Name.
        /// </summary>
        public static FilterImmutableReferenceVM Create(PageObjectKey pageObjectKey, IFilter filter,
            Action<IFilter> removeCallback, IUIManager uiManager)
        {
            // removeCallback runs only when the command is executed, and it receives the same
            // filter instance that this entry shows.
            var removeCommand = new UICommandVM(new RelayCommand(() => removeCallback(filter)),
                new Name("Remove"), new Icon(AbstractIcons.Remove));

            switch (filter)
            {
                case ModifierFilter mf:
                    UICommandVM primaryCommand,
                        primaryCommand2;
                    // When the modifier is found, the primary command edits the modifier itself,
                    // with its name and icon. Otherwise the command edits the filter settings
                    // under the label Unknown.
                    if (uiManager.Session.Pipeline.LastResult.TryGetModifier(mf.ModifierKey,
                        out var modifier))
                        primaryCommand = new UICommandVM(NavigationCommands.EditModifierSettings,
                            modifier,
                            new Name(ModifierNameResolverService.ResolveName(modifier)),
                            new Icon(modifier.Icon));
                    else
                        primaryCommand = new UICommandVM(NavigationCommands.EditFilterSettings,
                            filter,
                            new Name("Unknown"),
                            new Icon(filter.Icon));

                    return new ModifierFilterReferenceVM(uiManager, primaryCommand, removeCommand,
                        pageObjectKey, mf);
                case TagFilter tf:
                    var lastResult = uiManager.Session.Pipeline.LastResult;
                    var pageObjectResult = lastResult.FindPageObjectResult(pageObjectKey);

                    // The tag name is read from the page object, so a name is only available when
                    // the last result holds this page object and that object is modifiable.
                    if (pageObjectResult.HasValue &&
                        pageObjectResult.Value.PageObject is IModifiablePageObject modifiablePageObject)
                    {
                        var matchingTag = modifiablePageObject.TagCollection.GetTag(tf.TagKey);
                        if (matchingTag.HasValue)
                        {
                            primaryCommand2 = new UICommandVM(NavigationCommands.EditFilterSettings, tf,
                                new Name(matchingTag.Value.Name),
                                new Icon(filter.Icon));

                            return new TagFilterReferenceVM(uiManager, primaryCommand2,
                                removeCommand, pageObjectKey, tf);
                        }

                        // The tag key is not on the page object, so the entry is still a tag entry
                        // but is labelled Unknown.
                        primaryCommand2 = new UICommandVM(
                            NavigationCommands.EditFilterSettings,
                            tf,
                            new Name("Unknown"),
                            new Icon(filter.Icon));
                        return new TagFilterReferenceVM(uiManager, primaryCommand2, removeCommand,
                            pageObjectKey, tf);
                    }

                    // Leaves the switch so that this TagFilter is shown by the generic entry
                    // below.
                    break;
            }

            var genericCommand = new UICommandVM(NavigationCommands.EditFilterSettings,
                filter,
                new Name(filter.Name),
                new Icon(filter.Icon));
            return new FilterImmutableReferenceVM(uiManager, genericCommand, removeCommand,
                pageObjectKey, filter);
        }
    }
}
