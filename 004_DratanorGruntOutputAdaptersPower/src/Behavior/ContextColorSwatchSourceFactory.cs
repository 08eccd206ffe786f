/*
 * Builds the colour swatch source for a window. It combines the configuration, the theme colour
 * variation generator and the recent colours read from the document window. Each Create call makes
 * a new recent-colour collection and a one-off ColorSwatchSourceFactory, so nothing is cached
 * between calls.
 */
using System;
using Dratanor.Grunt.OutputAdapters.PowerPoint.V2.Theming;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Theming;
using Dratanor.PowerPoint.Augmentation;
using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
	public sealed class ContextColorSwatchSourceFactory : IContextColorSwatchSourceFactory
	{
		private readonly IConfiguration _configuration;

		private readonly IDocumentWindow _documentWindow;

		private readonly IThemeColorVariationGenerator _variationGenerator;

		public ContextColorSwatchSourceFactory(IConfiguration configuration, IThemeColorVariationGenerator variationGenerator, IDocumentWindow documentWindow)
		{
			this._configuration = configuration ?? throw new ArgumentNullException("configuration");
			this._variationGenerator = variationGenerator ?? throw new ArgumentNullException("variationGenerator");
			this._documentWindow = documentWindow ?? throw new ArgumentNullException("documentWindow");
		}

		public IColorSwatchSource Create(IWindow window)
		{
			// A null window fails here, before any collection or factory is built.
			if (window == null)
			{
				throw new ArgumentNullException("window");
			}
			// The document window, not the window argument, is the source of the recent colours.
			PowerPointRecentColorCollection recentColors = new PowerPointRecentColorCollection(this._documentWindow);
			return new ColorSwatchSourceFactory(window, this._configuration, recentColors, this._variationGenerator).Create();
		}
	}
}
