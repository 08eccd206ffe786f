/*
 * Applies one of three text-sizing behaviours to every text frame in the current selection.
 * Execute reduces the selection to objects that expose a text frame. It then maps the command's
 * mode to an auto-size value plus a word-wrap flag, which SetMode writes to each frame.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.PowerPoint.Augmentation;
using System;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
	[VisualizeProgress]
	[TrackMetric("3ed79f3b-6359-4f45-9ad1-f0d8841fa68f")]
	public sealed class AutofitCommandHandler :
		ICommandHandler<AutofitCommand, ICommandContext>
	{
		private readonly IDocumentWindow _documentWindow;
		
		public AutofitCommandHandler(IDocumentWindow documentWindow)
		{
			_documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
		}
		
		private void SetFixedMode(ImmutableArray<ITextFrame2> textFrames)
		{
			// Fixed keeps the frame's manual size and wraps text inside it.
			SetMode(textFrames, Dratanor.PowerPoint.AutoSize.ManualSize, Wrap.Wrap);
		}
		
		private void SetGrowWitTextHorizontalMode(ImmutableArray<ITextFrame2> textFrames)
		{
			// The frame widens with its text, and word wrap is turned off so lines are not broken.
			SetMode(textFrames, Dratanor.PowerPoint.AutoSize.WidthFollowsText, Wrap.NoWrap);
		}
		
		private void SetGrowWitTextVerticalMode(ImmutableArray<ITextFrame2> textFrames)
		{
			// This uses the same auto-size value as the horizontal mode; only the word-wrap
			// setting differs.
			SetMode(textFrames, Dratanor.PowerPoint.AutoSize.WidthFollowsText, Wrap.Wrap);
		}

		private enum Wrap
		{
			Wrap, NoWrap
		}
		
		private void SetMode(ImmutableArray<ITextFrame2> textFrames, Dratanor.PowerPoint.AutoSize autoSize, Wrap wordWrap)
		{			
			foreach (var textFrame in textFrames)
			{
				textFrame.AutoSize = autoSize;
				textFrame.WordWrap = wordWrap == Wrap.Wrap ? true : false;
			}
		}
		
		public void Execute(AutofitCommand command, ICommandContext ctx)
		{
			var mode = command.AutofitMode;
			// Objects that are not text-frame features, or that report no text frame, are dropped.
			// An empty result leaves any chosen mode with nothing to change.
			var targets = _documentWindow.Selection
				.GetSelectedObjects()
				.OfType<IFeatureTextFrame>()
				.Where(x => x.HasTextFrame)
				.Select(x => x.TextFrame2)
				.ToImmutableArray();
			
			switch (mode)
			{
				case AutofitMode.Fixed:
					SetFixedMode(targets);
					return;
					
				case AutofitMode.GrowWithTextVertical:
					SetGrowWitTextVerticalMode(targets);
					return;
					
				case AutofitMode.GrowWithTextHorizontal:
					SetGrowWitTextHorizontalMode(targets);
					return;
					
				default:
					// Any mode other than the three handled above fails before any frame is
					// modified.
					throw new System.InvalidOperationException("Unknown AutofitMode");
			}
		}
	}
}
