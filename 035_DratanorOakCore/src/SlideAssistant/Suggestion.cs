using System;

namespace Dratanor.Oak.Core.SlideAssistant;

/// <summary>
/// A suggestion for slides.
/// </summary>
public sealed class Suggestion
{
	/// <summary>
	/// Empty instance.
	/// </summary>
	public static readonly Suggestion Empty = new Suggestion(Guid.Empty, string.Empty, string.Empty, string.Empty, ImportanceLevel.Low, Foundation.FunctionalList<IIdea>.Empty);
	
	//-------------------------------------------------------------------------------------------------

	/// <summary>
	/// Category.
	/// </summary>
	public string Category { get; }

	/// <summary>
	/// Ideas.
	/// </summary>
	public Foundation.FunctionalList<IIdea> Ideas { get; }

	/// <summary>
	/// Id of this instance.
	/// </summary>
	public Guid Id { get; }

	/// <summary>
	/// Importance.
	/// </summary>
	public ImportanceLevel Importance { get; }

	/// <summary>
	/// Subtitle.
	/// </summary>
	public string Subtitle { get; }

	/// <summary>
	/// Title.
	/// </summary>
	public string Title { get; }

	//-------------------------------------------------------------------------------------------------

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="id">Id of this instance.</param>
	/// <param name="title">Title.</param>
	/// <param name="subtitle">Subtitle.</param>
	/// <param name="category">Category.</param>
	/// <param name="importance">Importance.</param>
	/// <param name="ideas">Ideas.</param>
	public Suggestion(Guid id, string title, string subtitle, string category, ImportanceLevel importance, Foundation.FunctionalList<IIdea> ideas)
	{
		// Values are stored as given with no null or range checks, so a null title, subtitle,
		// category or ideas list passes through unchanged.
		Id = id;
		Title = title;
		Subtitle = subtitle;
		Category = category;
		Importance = importance;
		// Ideas keeps the list reference it is given; Empty shares one instance with a zero Guid,
		// empty strings and Low importance.
		Ideas = ideas;
	}
}
