/*
 * Abstracts an operating-system process: its id, exit state, window closing, killing, refreshing
 * and disposal.
 */
using System;

namespace Dratanor.Library.Diagnostics;

public interface IOsProcess : IDisposable
{
	bool HasExited { get; }
	int Id { get; }
	bool CloseMainWindow();
	void Kill();
	void Refresh();
}
