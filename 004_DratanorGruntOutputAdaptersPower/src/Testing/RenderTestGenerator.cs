using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Serialization;
using Dratanor.Serialization;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Testing
{
	/// <summary>
	/// The render test packages that the developer tab's "Save render" writes and its render gallery
	/// (TestRenderGallery) lists: a project, serialized as the project dumps are, and PowerPoint's image
	/// of its slide, two files of one name in the repository's TestFiles/RenderTests folder.
	/// </summary>
	public sealed class RenderTestGenerator
	{
		private const string c_projectExtension = ".grp";
		private const string c_imageExtension = ".png";

		private readonly IIOFactory _ioFactory = new DratanorIOFactorySelector().PageObjectDuplication;
		private readonly ISerializationService _serializationService;

		public RenderTestGenerator()
		{
			// The type model the composition builds for its serialization service.
			var analyser = new GruntTypeAnalyser();
			_serializationService = new SerializationService(
				new DratanorTypeModelRegistrator(new RootTypeModelProvider(new TypeModel(analyser)), analyser, []));
		}

		/// <summary>
		/// The packages' folder, found as the project dumps find theirs: from the assembly's folder up to
		/// the repository root (which holds ".git", a folder or, in a work tree, a file).
		/// </summary>
		private static string GetTestDirectory()
		{
			var directory = new DirectoryInfo(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)!);
			while (directory != null && !Path.Exists(Path.Combine(directory.FullName, ".git")))
			{
				directory = directory.Parent;
			}

			return directory == null
				? throw new DirectoryNotFoundException("Could not locate repository root.")
				: Path.Combine(directory.FullName, "TestFiles", "RenderTests");
		}

		/// <summary>
		/// The ids of the packages saved so far; none before the first.
		/// </summary>
		public static IEnumerable<string> GetTestFileNames()
		{
			var directory = GetTestDirectory();
			return Directory.Exists(directory)
				? Directory.GetFiles(directory, "*" + c_projectExtension).Select(Path.GetFileNameWithoutExtension).ToList()
				: Enumerable.Empty<string>();
		}

		public static RenderTestPackage GetTestPackage(string id)
		{
			var directory = GetTestDirectory();
			return new RenderTestPackage(id, Path.Combine(directory, id + c_imageExtension), Path.Combine(directory, id + c_projectExtension));
		}

		public Project GetProjectFromFile(string projectFilePath)
		{
			using (var stream = File.OpenRead(projectFilePath))
			{
				return _serializationService.Deserialize<Project>(_ioFactory, stream);
			}
		}

		/// <summary>
		/// One saved render: its id, its image file and its project file.
		/// </summary>
		public sealed class RenderTestPackage
		{
			public RenderTestPackage(string id, string image, string projectFilePath)
			{
				Id = id;
				Image = image;
				ProjectFilePath = projectFilePath;
			}

			public string Id { get; }

			public string Image { get; }

			public string ProjectFilePath { get; }
		}
	}
}
