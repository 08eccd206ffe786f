using System;

namespace Dratanor.Office.Augmentation
{
	/// <summary>
	/// How an area is filled; two brushes are equal when they fill alike.
	/// </summary>
	public interface IFillBrush : IEquatable<IFillBrush>
	{
	}
}
