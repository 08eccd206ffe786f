/*
 * Builds the same main-then-render Project to ProjectResult process as
 * ProjectPipelineProcessFactory, except that the caller supplies the external reference resolver
 * factory, so this type holds no font repository.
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
	public class ProjectPipelineProcessFactory2 : IProjectPipelineProcessFactory2
	{
		private readonly Configuration.IConfiguration _configuration;
		private readonly IDesignFactory _designFactory;
		private readonly IFlagRepository _flagRepository;
		private readonly SyntaxTreeRenderer _syntaxTreeRenderer;
		private readonly IThemeColorVariationGenerator _variationGenerator;

		public ProjectPipelineProcessFactory2(
			IFlagRepository flagRepository,
			SyntaxTreeRenderer syntaxTreeRenderer,
			IThemeColorVariationGenerator variationGenerator,
			Configuration.IConfiguration configuration,
			IDesignFactory designFactory)
		{
			_flagRepository = flagRepository ?? throw new ArgumentNullException("flagRepository");
			_syntaxTreeRenderer = syntaxTreeRenderer ?? throw new ArgumentNullException("syntaxTreeRenderer");
			_variationGenerator = variationGenerator ?? throw new ArgumentNullException("variationGenerator");
			_configuration = configuration;
			_designFactory = designFactory;
		}

		/// <summary>
		/// The given resolver factory goes straight to the main stage, so one factory instance can
		/// be shared by every process built with it.
		/// </summary>
		public IProcess<DocumentModel.Project, ProjectResult> CreateProcess(IExternalReferenceResolverFactory externalReferenceResolverFactory)
		{
			var mainProcess = new ProjectMainProcess(
				_flagRepository,
				_variationGenerator,
				_configuration,
				externalReferenceResolverFactory,
				_designFactory);
			var renderProcess = new ProjectRenderProcess(_syntaxTreeRenderer);

			// The main stage yields a ProjectIntermediaryResult, which Compose feeds to the render
			// stage to produce the final ProjectResult.
			var process = CompositeProcess.Compose(mainProcess, renderProcess);

			return process;
		}
	}
}
