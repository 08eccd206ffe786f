#region

using System.Collections.Immutable;
using System.Text;
using Dratanor.Library.Extensions;
using Dratanor.Library.Serializable;
using Dratanor.Library.Serializable.Typography;
using DoubleT = Dratanor.Library.Serializable.DoubleT;

#endregion

namespace Dratanor.Elements.Text.Results;

/// <summary>
/// Collects measured chunks for one line and turns them into segments, merging adjacent chunks that
/// share a style.
/// </summary>
public sealed class SegmentAccumulator
{
	public bool IsEmpty => this._queue.Count == 0;

	/// <summary>
	/// Soft line breaks and skip chunks at the end of a line count as trailing whitespace.
	/// </summary>
	private static bool CanActAsTrailingWhitespace(IMeasuredChunk chunk)
	{
		bool flag;
		if (chunk is SoftLineBreakChunk)
		{
			flag = true;
		}
		else
		{
			flag = chunk is SkipChunk;
		}
		return flag;
	}

	/// <summary>
	/// Only IContentChunk chunks merge, so soft line breaks, bullets and ellipses always become
	/// their own segment.
	/// </summary>
	private static bool CanMerge(IMeasuredChunk first, IMeasuredChunk second)
	{
		IContentChunk contentChunk = first as IContentChunk;
		if (contentChunk == null)
		{
			return false;
		}
		IContentChunk contentChunk2 = second as IContentChunk;
		if (contentChunk2 == null)
		{
			return false;
		}
		if (contentChunk.Style.Font.Equals(contentChunk2.Style.Font) && 
		    contentChunk.Style.Color.Equals(contentChunk2.Style.Color))
		{
			return contentChunk.Style.BaselineAlignment.Equals(contentChunk2.Style.BaselineAlignment);
		}
		return false;
	}

	private static bool CanMerge(ImmutableArray<IMeasuredChunk> input, int first, int second) => SegmentAccumulator.CanMerge(input[first], input[second]);

	/// <summary>
	/// start and end are inclusive indexes. A range of more than one chunk is only ever made of
	/// chunks that CanMerge accepted.
	/// </summary>
	private static TextFlowSegment CreateSegment(ImmutableArray<IMeasuredChunk> queue, int start, int end, DoubleT lineHeight, SegmentTypeHint whiteSpaceHint)
	{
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
								// Any other IMeasuredChunk type fails here instead of being
								// dropped silently.
								throw new NotSupportedException(String.Format("Unknown chunk type: {0}", (object)measuredChunk.GetType()));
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
						// A skip chunk takes the hint of the range it falls in, Whitespace before
						// the trailing run and TrailingWhitespace inside it.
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
				// An active bullet is laid out as ordinary text.
				textFlowSegment = TextFlowSegment.Create(bulletChunk.Bullet, bulletChunk.Width, bulletChunk.Style.MeasureResult, bulletChunk.Style.BaselineOffset, bulletChunk.Style.Font, bulletChunk.Style.Color, lineHeight, bulletChunk.IsActive ? SegmentTypeHint.BulletCharacter : SegmentTypeHint.InvisibleBulletCharacter);
			}
			return textFlowSegment;
		}
		StringBuilder stringBuilder = new StringBuilder();
		double num = 0.0;
		double num2 = 0.0;
		double val = 0.0;
		for (int i = start; i <= end; i++)
		{
			// This cast holds because every chunk in the run passed CanMerge against the chunk at
			// start.
			IContentChunk contentChunk = (IContentChunk)queue[i];
			stringBuilder.Append(contentChunk.Chunk.GetText().ToString());
			num += contentChunk.Style.TextWidth;
			num2 = Math.Max(num2, contentChunk.Style.Ascent);
			val = Math.Max(val, contentChunk.Style.Descent);
		}
		// A merged segment takes its baseline offset, font and color from its first chunk.
		IContentChunk contentChunk2 = (IContentChunk)queue[start];
		TextMeasureResult measureResult = contentChunk2.Style.MeasureResult with
		{
			TextWidth = num,
			Ascent = num2,
			Descent = val
		};
		// Runs before the trailing boundary get no hint, and runs inside the trailing boundary are
		// marked TrailingWhitespace.
		SegmentTypeHint hintFlag = ((whiteSpaceHint != SegmentTypeHint.Whitespace) ? SegmentTypeHint.TrailingWhitespace : SegmentTypeHint.None);
		return TextFlowSegment.Create(stringBuilder.ToString(), measureResult, contentChunk2.Style.BaselineOffset, contentChunk2.Style.Font, contentChunk2.Style.Color, lineHeight, hintFlag);
	}

	private static int FindLastNonTrailingWhitespace(ImmutableArray<IMeasuredChunk> queue)
	{
		for (int num = queue.Length - 1; num >= 0; num--)
		{
			if (!SegmentAccumulator.CanActAsTrailingWhitespace(queue[num]))
			{
				return num;
			}
		}
		// Returns -1 when the queue is empty or holds only trailing-whitespace chunks.
		return -1;
	}

	/// <summary>
	/// upperBounds is inclusive. Returns the index just after the last chunk consumed, so a second
	/// call can continue from there.
	/// </summary>
	private static int MergeBoundedRange(ImmutableArray<IMeasuredChunk> input, int start, int upperBounds, ImmutableList<TextFlowSegment>.Builder builder, DoubleT lineHeight, SegmentTypeHint whiteSpaceHint)
	{
		while (start < input.Length && start <= upperBounds)
		{
			int num = start;
			// Each candidate is compared with the run's first chunk, not with its neighbour.
			while (num + 1 < input.Length && num + 1 <= upperBounds && SegmentAccumulator.CanMerge(input, start, num + 1))
			{
				num++;
			}
			TextFlowSegment textFlowSegment = SegmentAccumulator.CreateSegment(input, start, num, lineHeight, whiteSpaceHint);
			builder.Add(textFlowSegment);
			start = num + 1;
		}
		return start;
	}

	public ImmutableList<TextFlowSegment> CreateSegments(ILineTrimmer trimmer, DoubleT lineHeight)
	{
		// The trailing boundary is found after trimming, so chunks removed by the trimmer never
		// shift it.
		ImmutableArray<IMeasuredChunk> input = trimmer.ApplyTrimming(this._queue.ToImmutable());
		int num = SegmentAccumulator.FindLastNonTrailingWhitespace(input);
		ImmutableList<TextFlowSegment>.Builder builder = ImmutableList.CreateBuilder<TextFlowSegment>();
		// Merging stops at the boundary, so content is never merged into the trailing whitespace
		// that follows it. If the boundary is -1, nothing is added and 0 is returned.
		int start = SegmentAccumulator.MergeBoundedRange(input, 0, num, builder, lineHeight, SegmentTypeHint.Whitespace);
		// Everything from start to the end becomes trailing-whitespace segments. For example, two
		// same-style skips become one segment.
		SegmentAccumulator.MergeBoundedRange(input, start, this._queue.Count, builder, lineHeight, SegmentTypeHint.TrailingWhitespace);
		return builder.ToImmutable();
	}

	public void Enqueue(IMeasuredChunk chunk)
	{
		this._queue.Add(chunk);
	}

	private readonly ImmutableArray<IMeasuredChunk>.Builder _queue = ImmutableArray.CreateBuilder<IMeasuredChunk>();
}
