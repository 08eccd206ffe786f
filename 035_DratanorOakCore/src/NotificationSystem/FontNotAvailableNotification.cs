/*
 * Warning that a font family is not available, carrying the family name and comparing by that name
 * alone.
 */
using System;

namespace Dratanor.Oak.Core.NotificationSystem
{
	public sealed class FontNotAvailableNotification : IPageObjectNotification, IEquatable<FontNotAvailableNotification>
	{
		public FontNotAvailableNotification(string fontFamilyName)
		{
			// Null, empty or whitespace-only names are stored as null, so for example "" and "  "
			// produce equal notifications with the same hash.
			FontFamilyName = string.IsNullOrWhiteSpace(fontFamilyName) ? null : fontFamilyName;
		}

		public string? FontFamilyName { get; }

		public NotificationSeverity Severity => NotificationSeverity.Warning;

		public bool Equals(FontNotAvailableNotification? other)
		{
			if (ReferenceEquals(this, other))
				return true;

			if (other is null)
				return false;

			if (!Equals(FontFamilyName, other.FontFamilyName))
				return false;

			return true;
		}

		public bool Equals(IPageObjectNotification? other)
		{
			if (other is not FontNotAvailableNotification castedOther)
				return false;

			return Equals(castedOther);
		}

		public override bool Equals(object? obj) => obj is FontNotAvailableNotification castedOther ? Equals(castedOther) : false;

		public override int GetHashCode() => HashCode.Combine(FontFamilyName);

		/// <summary>
		/// With a null name the text ends right after the bracketed type name.
		/// </summary>
		public override string ToString() => $"[{nameof(FontNotAvailableNotification)}] {FontFamilyName}";
	}
}
