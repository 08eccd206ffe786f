/*
 * Wraps a single Rect, its bounds, as an immutable value.
 */
using System.Windows;

namespace Dratanor.Oak.UI.Controls
{
	/// <summary>
	/// Being a record, two instances are equal when their bounds are equal.
	/// </summary>
	public sealed record TextEditorSelection(Rect bounds);
}
