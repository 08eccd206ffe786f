#nullable enable

using System;
using Grunt.Api.Models;

namespace Dratanor.Oak.Core.Templates;

/// <summary>
/// A template pointer that references a cloud template together with its meta data, its desired
/// size and optional occurrence and backing slide information.
/// </summary>
public sealed record CloudTemplatePointer: IMetaDataTemplatePointer
{
  /// <summary>
  /// Initializes a new <see cref="CloudTemplatePointer" />.
  /// </summary>
  /// <param name="Source">The source of the template.</param>
  /// <param name="TemplateId">The template id of the pointer.</param>
  /// <param name="MetaData">The meta data of this pointer.</param>
  /// <param name="TemplateType">The type of temlate being referenced.</param>
  /// <param name="Width">The desired width of the template.</param>
  /// <param name="Height">The desired height of the template.</param>
  /// <param name="OccurrenceKey">
  /// If specified, the occurrence key that uniquely identifies this pointer.
  /// </param>
  /// <param name="PresentationSlideIndex">
  /// If specified, the index of the anchor slide when this pointer was created.
  /// </param>
  /// <param name="BackingTemplateId">
  /// The template id of the backing slide for this pointer.
  /// </param>
  /// <param name="BackingSlideIndex">
  /// If specified, the index of the slide in <see cref="BackingTemplateId" /> whose appearance is
  /// used as the layout for this pointer.
  /// </param>
  /// <param name="BackingSourceKey">
  /// If specified, the source key of the backing slide.
  /// </param>
  public CloudTemplatePointer(ITemplateSource Source, string TemplateId, ITemplateMetaData MetaData,
    TemplateType TemplateType, int Width, int Height, string? OccurrenceKey = null,
    int? PresentationSlideIndex = null, string? BackingTemplateId = null, int? BackingSlideIndex = null,
    string? BackingSourceKey = null)
  {
    // The explicit constructor keeps the positional parameter names while the properties stay
    // init-only. Copies made with a with-expression therefore skip this body and do not re-run any
    // assignment here.
    this.Source = Source;
    this.TemplateId = TemplateId;
    this.MetaData = MetaData;
    this.TemplateType = TemplateType;
    this.Width = Width;
    this.Height = Height;
    // A null OccurrenceKey leaves Key derived from TemplateId alone. Backing values may all be
    // null, and no consistency between them is enforced.
    this.OccurrenceKey = OccurrenceKey;
    this.PresentationSlideIndex = PresentationSlideIndex;
    this.BackingTemplateId = BackingTemplateId;
    this.BackingSlideIndex = BackingSlideIndex;
    this.BackingSourceKey = BackingSourceKey;
  }

  /// <inheritdoc />
  public ITemplateSource Source { get; init; }

  /// <inheritdoc />
  public string TemplateId { get; init; }

  /// <inheritdoc />
  public ITemplateMetaData MetaData { get; init; }

  /// <inheritdoc />
  public TemplateType TemplateType { get; init; }

  /// <inheritdoc />
  public int Width { get; init; }

  /// <inheritdoc />
  public int Height { get; init; }

  /// <summary>
  /// Defaults to <see cref="CloudTemplateKey.Create(string)" />.
  /// </summary>
  public ITemplateKey Key => CloudTemplateKey.Create(OccurrenceKey ?? TemplateId);

  /// <summary>
  /// The occurrence key. Used to uniquely identify presentation overrides.
  /// </summary>
  public string? OccurrenceKey { get; init; }

  /// <summary>
  /// An optional index to reference the anchor slide of the presentation. Nullible.
  /// </summary>
  public int? PresentationSlideIndex { get; init; }

  /// <inheritdoc />
  public string? BackingTemplateId { get; init; }

  /// <summary>
  /// When specified, this refers to the slide index of the backing template that should be
  /// rendered.
  /// </summary>
  public int? BackingSlideIndex { get; init; }

  /// <inheritdoc />
  public string? BackingSourceKey { get; init; }

  /// <inheritdoc cref="ITemplatePointer.IsDeletable" />
  public bool IsDeletable => true;

  /// <summary>
  /// The tooltip to display when the template is not deletable.
  /// </summary>
  public string DeleteTooltip => "Cannot delete default templates";

  /// <summary>
  /// Compares two <see cref="ITemplatePointer" /> instances. If both carry basic template meta
  /// data, their template display names are compared, otherwise their keys are compared.
  /// </summary>
  /// <param name="other">The other <see cref="ITemplatePointer" />.</param>
  /// <returns>The comparison result.</returns>
  public int CompareTo(ITemplatePointer? other)
  {
    // A null other sorts after this pointer, so nulls end up last in an ascending sort.
    if (other is null)
      return -1;

    // Display names are compared only when both sides carry BasicTemplateMetaData. The other side
    // must also be an IMetaDataTemplatePointer. If either side lacks basic meta data, the
    // comparison falls back to keys, so a mixed list is ordered by two different rules.
    if ((this, other) is ({ MetaData: BasicTemplateMetaData a },
      IMetaDataTemplatePointer { MetaData: BasicTemplateMetaData b }))
      return StringComparer.InvariantCultureIgnoreCase.Compare(a.DisplayName, b.DisplayName);

    // Key prefers OccurrenceKey over TemplateId. Two occurrences of the same template therefore
    // get distinct keys and do not compare as equal here.
    return Key.CompareTo(other.Key);
  }

  /// <summary>
  /// Deconstructs this pointer into its components.
  /// </summary>
  public void Deconstruct(out ITemplateSource Source, out string TemplateId, out ITemplateMetaData MetaData,
    out TemplateType TemplateType, out int Width, out int Height, out string? OccurrenceKey,
    out int? PresentationSlideIndex, out string? BackingTemplateId, out int? BackingSlideIndex,
    out string? BackingSourceKey)
  {
    // The out parameters follow the constructor's parameter order, so positional patterns and
    // deconstruction line up with construction. Adding or reordering a component means changing
    // both signatures together.
    Source = this.Source;
    TemplateId = this.TemplateId;
    MetaData = this.MetaData;
    TemplateType = this.TemplateType;
    Width = this.Width;
    Height = this.Height;
    OccurrenceKey = this.OccurrenceKey;
    PresentationSlideIndex = this.PresentationSlideIndex;
    BackingTemplateId = this.BackingTemplateId;
    BackingSlideIndex = this.BackingSlideIndex;
    BackingSourceKey = this.BackingSourceKey;
  }
}
