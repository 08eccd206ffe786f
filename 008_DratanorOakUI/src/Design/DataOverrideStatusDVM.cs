/*
 * Fixed design-time values for a data-override status view; EditCommand is never assigned and
 * stays null.
 */
using System.Windows.Input;
using Dratanor.Library.Meta;
using Dratanor.Oak.UI.Behaviors;

namespace Dratanor.Oak.UI.Design
{
	internal sealed class DataOverrideStatusDVM
	{
		public DataOverrideStatusDVM()
		{
		}

		public int CellCount => 10;

		public AbstractIcons CommandIcon => AbstractIcons.Edit;

		public string CommandText => "Edit";

		public ICommand EditCommand { get; }

		public bool HasOverride => true;
	}
}
