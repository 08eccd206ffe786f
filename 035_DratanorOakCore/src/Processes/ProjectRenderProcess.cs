/*
 * Renders the pages of a project's intermediary result into a ProjectResult, one page at a time.
 * Each page's objects become PageObjectElements laid out in a PagePanel sized to the page and
 * passed to RenderingProcessor. Resolve caches its last input and output, and ResolvePage reuses a
 * page's earlier PageResult when its data equals the last input's, so unchanged pages are not
 * rendered again.
 */
using Dratanor.Elements.Results;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Logging;
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Elements;

namespace Dratanor.Oak.Core.Processes
{
	public sealed class ProjectRenderProcess : IProcess<ProjectIntermediaryResult, ProjectResult>
	{
		/// <summary>
		/// Both stay null until the first Resolve and are set together at its end.
		/// </summary>
		private ProjectIntermediaryResult _lastInput;
		private ProjectResult _lastOutput;
        private readonly SyntaxTreeRenderer _syntaxTreeRenderer;

        public ProjectRenderProcess(SyntaxTreeRenderer syntaxTreeRenderer)
        {
            _syntaxTreeRenderer = syntaxTreeRenderer;
        }

        /// <summary>
        /// Returns null when nothing has been resolved yet or the previous document had no page
        /// with this key.
        /// </summary>
        private PageIntermediaryResult GetLastPageInput(PageKey key)
		{
			if (_lastInput == null)
			{
				return null;
			}

			if (!_lastInput.Document.TryGetPage(key, out var lastPageData))
			{
				return null;
			}

			return lastPageData;
		}

		private PageObjectElement RenderPageObject(IRenderablePageObjectResult result)
		{
			var pageObject = result.PageObject;

			var pageObjectKey = pageObject.Key;
			var position = result.Position;

			var element = PageObjectElement.Create(
				pageObjectKey,
				PageObjectMigrationModule.RenderingStrategyForPageObject(pageObject),
				result.Warnings);

			// A failure rendering one object, including an unsupported result type, is logged and
			// replaced by an error element with no warnings, so the rest of the page still
			// renders.
			Element child;
			try
			{
				switch (result)
				{
					case ErrorPageObjectResult errorResult:
						child = PageObjectErrorElement.Create(errorResult.Warnings);
						break;
                    case IModifiablePageObjectResult modifiableResult:
                        child = _syntaxTreeRenderer.RenderPageObject(modifiableResult);
                        child = AutoScaleRoot.Create().WithChild(child);
                        break;
					default:
						throw new NotSupportedException($"Unsupported PageObjectResult {result.GetType()}");
				}
			}
			catch (Exception ex)
			{
				Logger.Log(ex);

				child = PageObjectErrorElement.Create(ImmutableList<IPageObjectNotification>.Empty);
			}

			var rootElement = element.WithLayoutTag(new PagePanel.PageLayoutTag(position)).WithChild(child);

			return rootElement;
		}

		private RenderResult RenderPage(PageIntermediaryResult pageResult)
		{
			var pageObjects = new System.Collections.Generic.List<PageObjectElement>();

			// Objects that are not IRenderablePageObjectResult are left out of the drawing but
			// stay in the PageResult that ResolvePage builds.
			foreach (var pageObjectResult in pageResult.Objects.OfType<IRenderablePageObjectResult>())
			{
				pageObjects.Add(RenderPageObject(pageObjectResult));
			}

			var pagePanel = PagePanel.Create().WithChildren(pageObjects);
			var pageWidth = pageResult.Page.Settings.Width;
			var pageHeight = pageResult.Page.Settings.Height;

			var renderResult = RenderingProcessor.Render(pagePanel, pageWidth, pageHeight);

			return renderResult;
		}

		private DocumentResult ResolveDocument(DocumentIntermediaryResult document)
		{
			// The capacity equals the page count and exactly one result is added per page, which
			// MoveToImmutable requires.
			var pagesBuilder = System.Collections.Immutable.ImmutableArray.CreateBuilder<PageResult>(document.Pages.Length);
			foreach (var pageData in document.Pages)
			{
				var pageResult = ResolvePage(pageData);
				pagesBuilder.Add(pageResult);
			}

			var docResult = new DocumentResult(document.Document, FunctionalList.Create(pagesBuilder.MoveToImmutable()));

			return docResult;
		}

		private PageResult ResolvePage(PageIntermediaryResult pageResult)
		{
			var lastPageData = GetLastPageInput(pageResult.Page.Key);
			// For example, if only page two changed since the last Resolve, page one returns its
			// cached PageResult and only page two is rendered.
			if (lastPageData != null && lastPageData.IsDataEqual(pageResult) && _lastOutput != null)
			{
				return _lastOutput.Document.GetPage(pageResult.Page.Key);
			}

			var renderResult = RenderPage(pageResult);

			return new PageResult(
				pageResult.Page,
				pageResult.Objects,
				renderResult);
		}

		public ProjectResult Resolve(ProjectIntermediaryResult input)
		{
			var dataServices = input.DataServices;
			var docResult = ResolveDocument(input.Document);

			var projResult = new ProjectResult(
				input.Project,
				dataServices,
				docResult);

			// The cache is updated only after every page resolves, so ResolvePage compares against
			// the previous call's input, and a throw leaves the old cache in place.
			_lastInput = input;
			_lastOutput = projResult;

			return projResult;
		}
	}
}
