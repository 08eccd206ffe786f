/*
 * Carries the inputs for inserting one page object onto a page: the target page, the object, an
 * optional data service, whether to select it afterwards, and optional custom color schemes. The
 * handler requires the data service when the object is data driven.
 */
using Dratanor.Oak.Core.DocumentModel;
namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    using System;
    using System.Collections.Immutable;

    using Dratanor.Data.DataServices;

    using DocumentModel;

    using Foundation;

    using Theming;

    public sealed class InsertPageObjectHistoryCommand
    {
        /// <summary>
        /// pageObject must not be null. colorSchemes may stay default, and the handler treats
        /// default the same as empty.
        /// </summary>
        public InsertPageObjectHistoryCommand(
            PageKey pageKey,
            IPageObject pageObject,
            Maybe<IDataService> dataService,
            bool selectPageObject,
            ImmutableArray<CustomColorScheme> colorSchemes = default(ImmutableArray<CustomColorScheme>))
        {
            this.PageKey = pageKey;
            this.PageObject = pageObject ?? throw new ArgumentNullException(nameof(pageObject));
            this.DataService = dataService;
            this.ColorSchemes = colorSchemes;
            this.SelectPageObject = selectPageObject;
        }

        /// <summary>
        /// Shorter form that always selects the inserted object.
        /// </summary>
        public InsertPageObjectHistoryCommand(
            PageKey pageKey,
            IPageObject pageObject,
            Maybe<IDataService> dataService,
            ImmutableArray<CustomColorScheme> colorSchemes = default(ImmutableArray<CustomColorScheme>))
            : this(pageKey, pageObject, dataService, true, colorSchemes)
        {
        }

        public ImmutableArray<CustomColorScheme> ColorSchemes { get; }

        public Maybe<IDataService> DataService { get; }

        public PageKey PageKey { get; }

        public IPageObject PageObject { get; }

        public bool SelectPageObject { get; }
    }
}
