/*
 * Exposes the color schemes held in the resources of the pipeline's latest project result, along
 * with an event for changes to them.
 */
using Dratanor.Events;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Theming;
using System;
using System.Collections.Generic;

namespace Dratanor.Oak.UI.Services
{
	[Obsolete("Remove")]
	public class ColorSchemeManager
	{
		private EventSource<ColorSchemeManager, EventArgs> _colorSchemesChanged;
		private IProjectPipeline _pipeline;

		public ColorSchemeManager(IProjectPipeline pipeline)
		{
			_pipeline = pipeline;
		}

		public IEnumerable<IColorScheme> ColorSchemes
		{
			get 
			{ 
				// This is read again on every get, so the result follows whatever LastResult holds
				// at that moment; nothing is cached here.
				return _pipeline.LastResult.Project.Resources.GetResourceItemsOfType<IColorScheme>(); 
			}
		}

		public IEvent<ColorSchemeManager, EventArgs> ColorSchemesChanged
		{
			get 
			{ 
				return _colorSchemesChanged.Get(); 
			}
		}
	}
}
