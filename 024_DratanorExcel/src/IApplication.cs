/*
 * Disposable Excel application handle exposing cut/copy mode and its open workbooks.
 */
using System;

namespace Dratanor.Excel
{
	public interface IApplication : IDisposable
	{
		bool InCutOrCopyMode { get; }
		IWorkbookCollection Workbooks { get; }
	}
}
