/*
 * Disposable loader that exposes its loading state, loads filtered template pointers as an
 * observable stream, can refresh, and accepts its template sources.
 */
using System.Collections.Generic;

namespace Dratanor.Oak.Core.Templates
{
	public interface ITemplateLoader : IDisposable
	{
		IObservable<TemplateLoaderState> LoadingState { get; }
		IObservable<IAsyncEnumerable<ITemplatePointer>> LoadTemplates(TemplateFilter filter);

		void Refresh();

		void SetSources(IEnumerable<ITemplateSource> x);
	}
}
