/*
 * Finds Excel data services whose file path is a compound path and gives each one a plain file
 * path, resolved by the file service from the compound path's absolute path. Other service types
 * and other path kinds are left as they are. The project is rebuilt with the data service list
 * even when nothing was replaced.
 */
using System;
using Dratanor.Library.Serializable.MigrationTypes;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization
{
	public class CompoundPathMigrationAnalyzer : IMigrationAnalyzer
	{
		private readonly IFileService _fileService;

		public CompoundPathMigrationAnalyzer(IFileService fileService)
		{
			_fileService = fileService;
		}

		public Version Barrier
		{
			get { return new Version(20, 19, 15, 0); }
		}

		public Project Analyze(Project project)
		{
			var dataServices = project.DataServices;

			// The loop enumerates the project's own list, while replacements go into the local
			// copy, so the collection being enumerated never changes.
			foreach (var dataService in project.DataServices)
			{
				var excelDataService = dataService as Dratanor.Data.DataServices.ExcelDataService;
				if (excelDataService is null)
				{ continue; }

				if (!(excelDataService.FilePath is CompoundPath compoundFilePath))
				{ continue; }

				var filePath = _fileService.GetFilePath(compoundFilePath.AbsolutePath.Path);
				var updatedDataService = excelDataService.WithFilePath(filePath);

				dataServices = dataServices.Replace(dataService, updatedDataService);
			}

			return project.WithDataServices(dataServices);
		}
	}
}
