namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;

using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;

using IResultInspector = Dratanor.Oak.Core.Processes.IResultInspector;

/// <summary>
/// Base for toolbar toggles bound to State: true shows a feature, false hides it, null means mixed
/// or unknown.
/// </summary>
public abstract class FloaterToggleVM<TPageObjectResult> : ViewModelBase, IDisposable
	where TPageObjectResult : class, IPageObjectResult
{
	private readonly IResultInspector _resultInspector;
	private readonly SerialDisposable _subscription = new();
	private bool? _state;
	private bool _supressNullState = true;

	public FloaterToggleVM(IResultInspector resultInspector)
	{
		_resultInspector = resultInspector;
	}

	public bool? State
	{
		get
		{
			return _state;
		}

		set
		{
			// When representing three states with True, False and
			// null, the null state is when they're all equal
			// This is sometimes NOT the desired state, and we must
			// therefore supress the null state and set False as default
			if (_supressNullState && value == null)
			{
				value = false;
			}

			// Commands run only when the value actually changes and is not null; with suppression
			// on, a null from the view becomes false and hides or removes the feature.
			if (SetAndNotifyPropertyChanged(ref _state, value) && _state != null)
			{
				// Null state reserved to indicate mixed states. It is therefore
				// impossible to enable/disable if interpreted values are mixed
				if (_state.Value)
				{
					ExecuteEnabled();
				}
				else
				{
					ExecuteDisabled();
				}
			}
		}
	}

	public string TooltipDisabled { get; protected set; }

	public string TooltipEnabled { get; protected set; }

	protected abstract void ExecuteDisabled();

	protected abstract void ExecuteEnabled();

	private void UpdateStateBase(TPageObjectResult pageObjectResult)
	{
		if (pageObjectResult is null)
		{
			_state = null;
		}
		else
		{
			// Writes the field directly so a refresh from the document never runs ExecuteEnabled
			// or ExecuteDisabled; only a user-side State change issues commands.
			_state = UpdateState(pageObjectResult);
		}

		// Raised unconditionally so the view rereads State even when the value is unchanged.
		OnPropertyChanged(nameof(State));
	}

	protected abstract bool? UpdateState(TPageObjectResult pageObjectResult);

	public void Dispose()
	{
		_subscription.Dispose();
	}

	protected void Set(PageObjectKey pageObjectKey)
	{
		// Assigning to the SerialDisposable disposes the earlier subscription, so calling Set
		// again tracks only the new page object.
		_subscription.Disposable = _resultInspector.ObservePageObjectResult<TPageObjectResult>(pageObjectKey)
			.Subscribe(
				x =>
				{
					UpdateStateBase(x);
				});
	}
}
