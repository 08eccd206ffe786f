using System;
using System.Collections.Generic;
using System.Reactive;
using Dratanor.Office.Extensibility;
using Dratanor.Office.Extensibility.Interfaces;

namespace Dratanor.Office.Augmentation
{
	/// <summary>
	/// The add-in's side of the ribbon: the markup and the answers for its custom controls, given
	/// the host window they were used in.
	/// </summary>
	public interface IRibbonHandler : IRibbonExtensionCommandHandler
	{
		IObservable<Unit> RibbonInvalidated { get; }

		IEnumerable<IElement> GetStructure();

		string GetCustomButtonLabel(string id, IntPtr? hwnd);
	}
}
