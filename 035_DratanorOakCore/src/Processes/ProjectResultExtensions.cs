using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Theming;
using Grunt.Chromatics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.Processes
{
    public static class ProjectResultExtensions
    {
        /// <summary>
        /// Returns the column name only for a manually set key; an automatic key, a missing page object or
        /// no data gives null.
        /// </summary>
        public static string? FindColumnName(this ProjectResult projectResult, PageObjectKey pageObjectKey, ModableValue<DataDimensionKey> candidateKey)
        {
            if (candidateKey.Mode == Dynamic.Settings.SettingMode.Manual)
            {
                var data = projectResult.GetLastData(pageObjectKey);
                if (data.HasValue)
                {
                    // Linear search; with duplicate keys the first match wins.
                    foreach (var value in data.Value.Columns)
                    {
                        if (value.Key == candidateKey.Value)
                        {
                            return value.Name;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same rules as FindColumnName, applied to rows.
        /// </summary>
        public static string? FindRowName(this ProjectResult projectResult, PageObjectKey pageObjectKey, ModableValue<DataDimensionKey> candidateKey)
        {
            if (candidateKey.Mode == Dynamic.Settings.SettingMode.Manual)
            {
                var data = projectResult.GetLastData(pageObjectKey);
                if (data.HasValue)
                {
                    foreach (var value in data.Value.Rows)
                    {
                        if (value.Key == candidateKey.Value)
                        {
                            return value.Name;
                        }
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// The page colour scheme always comes first, followed by the project's custom and gradient
        /// schemes in resource order.
        /// </summary>
        public static IEnumerable<IColorSchemePointer> GetAvailableColorSchemes(this ProjectResult projectResult)
        {
            yield return new PageColorSchemePointer();
            var gradients = projectResult.Project.Resources.GetResourceItemsOfType<IResourceColorScheme>();
            foreach (var gradient in gradients)
            {
                var key = ToColorSchemePointer(gradient);
                // Scheme types without a pointer mapping are silently skipped.
                if(key.HasValue)
                {
                    yield return key.Value;
                }
            }
        }

        /// <summary>
        /// Flattens every object on every page and keeps those of type T.
        /// </summary>
        public static IEnumerable<T> GetPageObjects<T>(this ProjectResult projectResult) where T : IPageObjectResult
        {
            return (from x in projectResult.Document.Pages
                    from y in x.Objects
                    select y).OfType<T>();
        }

        /// <summary>
        /// The result of the page object with the key; the first page that holds it wins, and none gives an empty Maybe.
        /// </summary>
        public static Maybe<IPageObjectResult> FindPageObjectResult(this ProjectResult projectResult, PageObjectKey pageObjectKey)
        {
            foreach (var page in projectResult.Document.Pages)
            {
                if (page.TryGetPageObject(pageObjectKey, out var pageObject))
                    return new Maybe<IPageObjectResult>(pageObject);
            }

            return Maybe<IPageObjectResult>.Empty;
        }

        /// <summary>
        /// The result of the page object with the key when it is a <typeparamref name="T"/>; else an empty Maybe.
        /// </summary>
        public static Maybe<T> FindPageObjectResult<T>(this ProjectResult projectResult, PageObjectKey pageObjectKey) where T : class, IPageObjectResult
        {
            var result = projectResult.FindPageObjectResult(pageObjectKey);
            return result.HasValue && result.Value is T pageObjectResult ? new Maybe<T>(pageObjectResult) : Maybe<T>.Empty;
        }

        private static Maybe<PipelineData> GetLastData(this ProjectResult projectResult, PageObjectKey pageObjectKey)
        {
            if (projectResult == null)
            {
                throw new ArgumentNullException(nameof(projectResult));
            }

            Maybe<IPageObjectResult> result = projectResult.FindPageObjectResult(pageObjectKey);
            if (result.HasValue)
            {
                IPageObjectResult? innerValue = result.Value;
                if (innerValue == null)
                {
                    // Returns a null Maybe reference rather than Maybe.Empty, so callers can't
                    // treat the result as an ordinary Maybe value.
                    return (Maybe<PipelineData>)null!;
                }

                // Only data-bearing page objects contribute data; any other result type falls
                // through to the null return.
                switch (innerValue)
                {
                    case IDataPageObjectResult dataResult:
                        {
                            return dataResult.Data;
                        }
                }
            }

            return (Maybe<PipelineData>)null!;
        }
        private static Maybe<IColorSchemePointer> ToColorSchemePointer(IResourceColorScheme colorScheme)
        {
            switch(colorScheme)
            {
                case CustomColorScheme ccs: return new CustomColorSchemePointer(ccs.Key);
                case GradientColorScheme gcs: return new GradientColorSchemePointer(gcs.Key);
                default: return Maybe<IColorSchemePointer>.Empty;
            }
            
        }
    }
}
