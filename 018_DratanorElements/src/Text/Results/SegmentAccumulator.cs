/*
 * Collects one line's measured chunks in arrival order and turns them into TextFlowSegments.
 * CreateSegments runs the trimmer first, then finds the last chunk that is neither a soft line
 * break nor a skip chunk. It emits everything up to that chunk in one pass and the trailing
 * remainder in a second pass, each pass with its own hint. Within each pass, neighbouring content
 * chunks that share font, color and baseline alignment collapse into one segment.
 */
#region

using System.Collections.Immutable;
using System.Text;
using Dratanor.Library.Extensions;
using Dratanor.Library.Serializable;
using Dratanor.Library.Serializable.Typography;
using DoubleT = Dratanor.Library.Serializable.DoubleT;

#endregion

namespace Dratanor.Elements.Text.Results;

public sealed class SegmentAccumulator
{
	public bool IsEmpty => this._queue.Count == 0;

	/// <summary>
	/// Soft line breaks and skip chunks may trail a line; bullets, boxes and ellipses end the
	/// trailing region.
	/// </summary>
	private static bool CanActAsTrailingWhitespace(IMeasuredChunk chunk)
	{
		bool isTrailingWhitespace;
		if (chunk is SoftLineBreakChunk)
		{
			isTrailingWhitespace = true;
		}
		else
		{
			isTrailingWhitespace = chunk is SkipChunk;
		}
		return isTrailingWhitespace;
	}

	/// <summary>
	/// Merging needs both chunks to be IContentChunk (SkipChunk or BoxChunk) with equal font, color
	/// and baseline alignment; any other pairing returns false.
	/// </summary>
	private static bool CanMerge(IMeasuredChunk first, IMeasuredChunk second)
	{
		IContentChunk firstContentChunk = first as IContentChunk;
		if (firstContentChunk == null)
		{
			return false;
		}
		IContentChunk secondContentChunk = second as IContentChunk;
		if (secondContentChunk == null)
		{
			return false;
		}
		if (firstContentChunk.Style.Font.Equals(secondContentChunk.Style.Font) && 
		    firstContentChunk.Style.Color.Equals(secondContentChunk.Style.Color))
		{
			return firstContentChunk.Style.BaselineAlignment.Equals(secondContentChunk.Style.BaselineAlignment);
		}
		return false;
	}

	private static bool CanMerge(ImmutableArray<IMeasuredChunk> input, int first, int second) => SegmentAccumulator.CanMerge(input[first], input[second]);

	private static TextFlowSegment CreateSegment(ImmutableArray<IMeasuredChunk> queue, int start, int end, DoubleT lineHeight, SegmentTypeHint whiteSpaceHint)
	{
		// A single chunk keeps its own kind. Bullets become BulletCharacter or
		// InvisibleBulletCharacter by IsActive, soft breaks become SoftLineBreak, skip chunks take
		// the caller's hint, and boxes and ellipses get None.
		if (start == end)
		{
			IMeasuredChunk measuredChunk = queue[start];
			TextFlowSegment textFlowSegment;
			if (!(measuredChunk is BulletChunk bulletChunk))
			{
				if (!(measuredChunk is SoftLineBreakChunk softLineBreakChunk))
				{
					if (!(measuredChunk is SkipChunk skipChunk))
					{
						if (!(measuredChunk is BoxChunk boxChunk))
						{
							if (!(measuredChunk is EllipsisChunk ellipsisChunk))
							{
								// Any IMeasuredChunk type not handled above throws instead of
								// being dropped silently.
								throw new NotSupportedException(String.Format("Unknown chunk type: {0}", measuredChunk.GetType()));
							}
							textFlowSegment = TextFlowSegment.Create(ellipsisChunk.Character, ellipsisChunk.Style.MeasureResult, ellipsisChunk.Style.BaselineOffset, ellipsisChunk.Style.Font, ellipsisChunk.Style.Color, lineHeight, SegmentTypeHint.None);
						}
						else
						{
							textFlowSegment = TextFlowSegment.Create(boxChunk.Chunk.GetText().ToString(), boxChunk.Style.MeasureResult, boxChunk.Style.BaselineOffset, boxChunk.Style.Font, boxChunk.Style.Color, lineHeight, SegmentTypeHint.None);
						}
					}
					else
					{
						textFlowSegment = TextFlowSegment.Create(skipChunk.Chunk.GetText().ToString(), skipChunk.Style.MeasureResult, skipChunk.Style.BaselineOffset, skipChunk.Style.Font, skipChunk.Style.Color, lineHeight, whiteSpaceHint);
					}
				}
				else
				{
					textFlowSegment = TextFlowSegment.Create(softLineBreakChunk.Chunk.GetText().ToString(), softLineBreakChunk.Style.MeasureResult, softLineBreakChunk.Style.BaselineOffset, softLineBreakChunk.Style.Font, softLineBreakChunk.Style.Color, lineHeight, SegmentTypeHint.SoftLineBreak);
				}
			}
			else
			{
				// Bullets use the overload with an explicit width rather than one taken from the
				// measure result.
				textFlowSegment = TextFlowSegment.Create(bulletChunk.Bullet, bulletChunk.Width, bulletChunk.Style.MeasureResult, bulletChunk.Style.BaselineOffset, bulletChunk.Style.Font, bulletChunk.Style.Color, lineHeight, bulletChunk.IsActive ? SegmentTypeHint.BulletCharacter : SegmentTypeHint.InvisibleBulletCharacter);
			}
			return textFlowSegment;
		}
		// Multi-chunk runs only come from MergeBoundedRange, where CanMerge admitted each chunk,
		// so the IContentChunk casts hold. Widths add and ascent and descent take the maximum:
		// widths 10 and 4.5 with ascents 8 and 9 give width 14.5 and ascent 9.
		StringBuilder stringBuilder = new StringBuilder();
		double textWidth = 0.0;
		double ascent = 0.0;
		double descent = 0.0;
		for (int i = start; i <= end; i++)
		{
			IContentChunk contentChunk = (IContentChunk)queue[i];
			stringBuilder.Append(contentChunk.Chunk.GetText().ToString());
			textWidth += contentChunk.Style.TextWidth;
			ascent = Math.Max(ascent, contentChunk.Style.Ascent);
			descent = Math.Max(descent, contentChunk.Style.Descent);
		}
		IContentChunk firstContentChunk = (IContentChunk)queue[start];
		// The remaining measure fields, baseline offset, font and color come from the first chunk;
		// CanMerge made font and color equal across the run.
		TextMeasureResult measureResult = firstContentChunk.Style.MeasureResult with
		{
			TextWidth = textWidth,
			Ascent = ascent,
			Descent = descent
		};
		// The two callers pass only Whitespace or TrailingWhitespace, so merged runs get None
		// before the boundary and TrailingWhitespace after it.
		SegmentTypeHint hintFlag = ((whiteSpaceHint != SegmentTypeHint.Whitespace) ? SegmentTypeHint.TrailingWhitespace : SegmentTypeHint.None);
		return TextFlowSegment.Create(stringBuilder.ToString(), measureResult, firstContentChunk.Style.BaselineOffset, firstContentChunk.Style.Font, firstContentChunk.Style.Color, lineHeight, hintFlag);
	}

	/// <summary>
	/// For [box, skip, soft break] this returns 0. An empty or all-whitespace array returns -1, so
	/// the first pass emits nothing and the second pass starts at 0.
	/// </summary>
	private static int FindLastNonTrailingWhitespace(ImmutableArray<IMeasuredChunk> queue)
	{
		for (int index = queue.Length - 1; index >= 0; index--)
		{
			if (!SegmentAccumulator.CanActAsTrailingWhitespace(queue[index]))
			{
				return index;
			}
		}
		return -1;
	}

	/// <summary>
	/// Greedy: each run grows while the next chunk can merge with the run's first chunk, not with
	/// its previous one. The return value is the index after the last chunk consumed, so a
	/// following pass resumes there.
	/// </summary>
	private static int MergeBoundedRange(ImmutableArray<IMeasuredChunk> input, int start, int upperBounds, ImmutableList<TextFlowSegment>.Builder builder, DoubleT lineHeight, SegmentTypeHint whiteSpaceHint)
	{
		while (start < input.Length && start <= upperBounds)
		{
			int runEnd = start;
			while (runEnd + 1 < input.Length && runEnd + 1 <= upperBounds && SegmentAccumulator.CanMerge(input, start, runEnd + 1))
			{
				runEnd++;
			}
			TextFlowSegment textFlowSegment = SegmentAccumulator.CreateSegment(input, start, runEnd, lineHeight, whiteSpaceHint);
			builder.Add(textFlowSegment);
			start = runEnd + 1;
		}
		return start;
	}

	public ImmutableList<TextFlowSegment> CreateSegments(ILineTrimmer trimmer, DoubleT lineHeight)
	{
		// Trimming happens before the boundary search, so every index below refers to the trimmed
		// array.
		ImmutableArray<IMeasuredChunk> input = trimmer.ApplyTrimming(this._queue.ToImmutable());
		int trailingBoundary = SegmentAccumulator.FindLastNonTrailingWhitespace(input);
		ImmutableList<TextFlowSegment>.Builder builder = ImmutableList.CreateBuilder<TextFlowSegment>();
		int start = SegmentAccumulator.MergeBoundedRange(input, 0, trailingBoundary, builder, lineHeight, SegmentTypeHint.Whitespace);
		// The bound here is the untrimmed count, but MergeBoundedRange also stops at input.Length,
		// so this pass covers all remaining trimmed chunks.
		SegmentAccumulator.MergeBoundedRange(input, start, this._queue.Count, builder, lineHeight, SegmentTypeHint.TrailingWhitespace);
		return builder.ToImmutable();
	}

	public void Enqueue(IMeasuredChunk chunk)
	{
		this._queue.Add(chunk);
	}

	/// <summary>
	/// Nothing clears the builder, so each CreateSegments call sees every chunk enqueued so far, in
	/// order.
	/// </summary>
	private readonly ImmutableArray<IMeasuredChunk>.Builder _queue = ImmutableArray.CreateBuilder<IMeasuredChunk>();
}
