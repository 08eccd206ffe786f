/*
 * Enumerates the core windows, wrapping each in a new Window as it is reached; nothing is cached,
 * so every enumeration yields fresh wrappers that read the core window on each property access.
 */
using System.Collections;
using System.Collections.Generic;

namespace Dratanor.Excel.Augmentation
{
	internal sealed class WindowCollection : IWindowCollection
	{
		private readonly global::Dratanor.Excel.IWindowCollection _coreWindowCollection;

		public WindowCollection(global::Dratanor.Excel.IWindowCollection coreWindowCollection) => _coreWindowCollection = coreWindowCollection;

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		public IEnumerator<IWindow> GetEnumerator()
		{
			foreach (var coreWindow in _coreWindowCollection)
				yield return new Window(coreWindow);
		}
	}
}
