namespace Dratanor.PowerPoint.Augmentation
{
	/// <summary>
	/// Internal selection to show unsupported selection.
	/// </summary>
	internal sealed class UnknownSelection : ISelection
	{
		/// <summary>
		/// Single shared instance, returned for views the processing does not handle.
		/// </summary>
		static UnknownSelection()
		{
			Instance = new UnknownSelection();
		}

		private UnknownSelection()
		{
		}
		
		internal static UnknownSelection Instance { get; }
		/// <inheritdoc />
		public bool IsSelected(IObject shape)
		{
			return false;
		}

		#region Overrrides

		/// <Remarks>
		/// Auto-generated
		/// inhertidoc </inhertidoc>
		public override string ToString()
		{
			return "UnknownSelection";
		}
		#endregion
	}
}
