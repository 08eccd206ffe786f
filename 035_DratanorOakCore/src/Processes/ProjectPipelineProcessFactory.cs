/*
 * Builds the two-stage process that turns a Project into a ProjectResult: a main stage set up with
 * flags, theme color variations, configuration, designs and an external reference resolver,
 * followed by a render stage that draws syntax trees. The font repository is needed only to make
 * that resolver factory, which is created on each call.
 */
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Content;
using Dratanor.Oak.Core.Designs;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Theming;
using System;

namespace Dratanor.Oak.Core.Processes
{
	public class ProjectPipelineProcessFactory : IProjectPipelineProcessFactory
	{
		private readonly Configuration.IConfiguration _configuration;
		private readonly IDesignFactory _designFactory;
		private readonly IFlagRepository _flagRepository;
		private readonly IFontRepository _fontRepository;
		private readonly SyntaxTreeRenderer _syntaxTreeRenderer;
		private readonly IThemeColorVariationGenerator _variationGenerator;

		public ProjectPipelineProcessFactory(
			IFlagRepository flagRepository,
			IFontRepository fontRepository,
			SyntaxTreeRenderer syntaxTreeRenderer,
			IThemeColorVariationGenerator variationGenerator,
			Configuration.IConfiguration configuration,
			IDesignFactory designFactory)
		{
			_flagRepository = flagRepository ?? throw new ArgumentNullException("flagRepository");
			_fontRepository = fontRepository ?? throw new ArgumentNullException("fontRepository");
			_syntaxTreeRenderer = syntaxTreeRenderer ?? throw new ArgumentNullException("syntaxTreeRenderer");
			_variationGenerator = variationGenerator ?? throw new ArgumentNullException("variationGenerator");
			_configuration = configuration;
			_designFactory = designFactory;
		}

		public IProcess<DocumentModel.Project, ProjectResult> CreateProcess()
		{
			// Each CreateProcess call makes a new resolver factory around a new
			// FallthroughSessionFontRepository, so processes built by separate calls do not share
			// that font wrapper.
			var externalReferenceResolverFactory = new ExternalReferenceResolverFactory(
				new FallthroughSessionFontRepository(_fontRepository));

			var mainProcess = new ProjectMainProcess(
				_flagRepository,
				_variationGenerator,
				_configuration,
				externalReferenceResolverFactory,
				_designFactory);
			var renderProcess = new ProjectRenderProcess(_syntaxTreeRenderer);

			// Compose chains the stages so the main stage's intermediary result becomes the render
			// stage's input.
			var process = CompositeProcess.Compose(mainProcess, renderProcess);

			return process;
		}
	}
}
