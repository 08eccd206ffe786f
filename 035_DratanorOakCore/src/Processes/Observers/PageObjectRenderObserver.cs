/*
 * Follows the render result of one page object through a project pipeline and passes it to a
 * callback. At construction it stores the pipeline's last result for that object without calling
 * back, then subscribes. Each later result is parsed, stored and sent to the callback, even when
 * the object is absent from it. Dispose unsubscribes.
 */
using System;
using Dratanor.Elements.Results;
using Dratanor.Foundation;
using Dratanor.Library.Threading;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Processes.Observers
{
	public class PageObjectRenderObserver : IResultHandler<ProjectResult>, IDisposable
	{
		private readonly Action<Maybe<RenderResult>> _callback;
		private readonly InterlockedBoolean _isDisposed=new InterlockedBoolean(false);
		private readonly PageObjectKey _pageObjectKey;
		private readonly IPipelineTarget<ProjectResult> _target;
		private Maybe<RenderResult> _lastResult;

		public PageObjectRenderObserver(IPipelineTarget<ProjectResult> target, PageObjectKey pageObjectKey, Action<Maybe<RenderResult>> callback)
		{
			_target=target ?? throw new ArgumentNullException(nameof(target));
			_pageObjectKey=pageObjectKey;
			_callback=callback ?? throw new ArgumentNullException(nameof(callback));

			// The initial result is read before subscribing and only stored;
			// CallbackWithLastResult delivers it on request.
			var lastResult=target.LastResult;
			_lastResult=ParseResult(lastResult);

			_target.Subscribe(this);
		}

		public Maybe<RenderResult> LastResult => _lastResult;

		private Maybe<RenderResult> ParseResult(ProjectResult projectResult)
		{
			return projectResult.FindRenderResult(_pageObjectKey);
		}

		public void CallbackWithLastResult()
		{
			_callback(_lastResult);
		}

		public void Dispose()
		{
			// The interlocked flag lets only one Dispose call reach Unsubscribe when Dispose is
			// called more than once.
			if (_isDisposed.CompareExchangeTo(true))
				return;

			_target.Unsubscribe(this);
		}

		public void Handle(ProjectResult result)
		{
			// An empty result is stored and passed on too, so the callback learns when a result
			// lacks this page object.
			var renderResult=ParseResult(result);
			_lastResult=renderResult;
			_callback(renderResult);
		}
	}
}
