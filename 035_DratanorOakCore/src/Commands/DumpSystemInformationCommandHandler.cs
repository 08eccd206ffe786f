/*
 * Builds a plain-text system report and opens it. Execute calls the four Dump methods in a fixed
 * order, and each appends a titled section to one shared StringBuilder. The sections cover
 * installation details, content and cloud directories, the Excel data sources of the session's
 * project, and feature flags. The finished text is written to a uniquely named file in the temp
 * folder, which is then opened through the shell.
 */
using Dratanor.Data.Primitives.Excel;
using Dratanor.Diagnostics;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Environment;
using Grunt.Configuration;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Dratanor.Excel;

namespace Dratanor.Oak.Core.Commands
{
    using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;
    [HasActivePage]
    [VisualizeProgress]
    public sealed class DumpSystemInformationCommandHandler
        : ICommandHandler<DumpSystemInformationCommand, ICommandContext>
    {
        private readonly ICloudConfiguration _cloudConfiguration;
        private readonly IConfiguration _configuration;
        private readonly IEnvironment _environment;
        private readonly IFeatureFlagConfiguration _featureFlags;
        private readonly IFileService _fileService;
        private readonly ISession _session;

        public DumpSystemInformationCommandHandler(IFileService fileService, IEnvironment environment, ISession session, IFeatureFlagConfiguration featureFlags, IConfiguration configuration, ICloudConfiguration cloudConfiguration)
        {
            _fileService = fileService;
            _environment = environment;
            _session = session;
            _featureFlags = featureFlags;
            _configuration = configuration;
            _cloudConfiguration = cloudConfiguration;
        }

        /// <summary>
        /// Produces a fixed-width table sorted by flag name from the local flag sources and the
        /// cloud flags combined. Concat keeps duplicates, so a name present in both gets two rows,
        /// each showing its own Source. The Computed column is the value _configuration.IsEnabled
        /// reports for that name.
        /// </summary>
        private void DumpFeatureFlagInfo(StringBuilder builder)
        {
            builder.AppendLine("FEATURE FLAGS");

            var flags = _featureFlags
                .GetSources()
                .Concat(_cloudConfiguration.GetFlags())
                .OrderBy(x => x.Flag);

            // Longest flag name sets the first column width, so every row's separator lines up.
            int maxNameLength = flags.Max(x => x.Flag.Length);

            // With a longest name of 12 characters, "Flag name" pads to 12 and the 29-character
            // suffix makes the header 41 long. PadRight never truncates, so if every name is
            // shorter than 9 the header is wider than the rows.
            string stringToCount = "Flag name".PadRight(maxNameLength) + " | Value | Computed | Source ";

            // A rule of '=' exactly as long as the header line.
            string horizon = "=".PadRight(stringToCount.Length, '=');

            builder.AppendLine(horizon);
            builder.AppendLine(stringToCount);
            builder.AppendLine(horizon);

            // Value is padded to 5 and Computed to 8, the widths of those header labels. Source is
            // the last column and is left unpadded.
            foreach (var flag in flags)
                builder.AppendLine(flag.Flag.PadRight(maxNameLength) + " | " + flag.Value.ToString().PadRight(5) + " | " + _configuration.IsEnabled(flag.Flag).ToString().PadRight(8) + " | " + flag.Source.ToString());

            builder.AppendLine(horizon);
        }

        private void DumpFileInfo(StringBuilder builder)
        {
            // The cloud section appears only when the service is the concrete FileService, and
            // within it only OneDrive directories get a line.
            if (_fileService is FileService fs)
            {
                builder.AppendLine("CLOUD DIRECTORIES");

                foreach (var cd in fs.CloudDirectories)
                    if (cd is FileServiceOneDriveDirectory fsd)
                        builder.AppendLine(" -> " + fsd.Name + " : " + fsd.UrlNamespace + " : " + fsd.MountPoint);

                builder.AppendLine();
            }

            builder.AppendLine("CONTENT DIRECTORIES");
            // One folder is written to, while every folder from GetContentFolders is listed as
            // read.
            builder.AppendLine("Write: " + _environment.UserContentFolder);

            foreach (var readPath in _environment.GetContentFolders())
                builder.AppendLine("Read:  " + readPath);

            builder.AppendLine();
        }

        private void DumpInstallationInfo(StringBuilder builder)
        {
            builder.AppendLine("INSTALLATION");
            builder.AppendLine("Type: " + (_environment.InstalledPerMachine ? "Per-Machine" : "Per-User"));
            builder.AppendLine($"Variant: {_environment.InstallerVariant}");
            builder.AppendLine($"Version: {_environment.GetCurrentVersion()}");
            builder.AppendLine($"Architecture: {_environment.Architecture}");
            builder.AppendLine($"AllowUpdates: {_environment.AllowUpdates}");
            builder.AppendLine($"ReleaseTrack: {_environment.GetReleaseTrack()}");
            builder.AppendLine("SystemContentFolder: " + _environment.SystemContentFolder);
            builder.AppendLine();
        }

        private void DumpProjectInfo(StringBuilder builder, DocumentModel.Project project)
        {
            // The section is skipped when the project has no data services. Only Excel services
            // produce entries, so a project with other kinds prints the heading alone.
            if (project.DataServices.Any())
            {
                builder.AppendLine("DATA SOURCES");

                foreach (var ds in project.DataServices)
                    if (ds is Dratanor.Data.DataServices.ExcelDataService eds)
                        builder.AppendLine($" -> {eds.Key} : {eds.FilePath} : {eds.Definition.Address.ToRangeRepresentation(XlReferenceStyle.A1)}");

                builder.AppendLine();
            }
        }

        public void Execute(DumpSystemInformationCommand command, ICommandContext ctx)
        {
            StringBuilder builder = new StringBuilder();

            DumpInstallationInfo(builder);
            DumpFileInfo(builder);

            // Reads the session's project at execution time, so the dump reflects whatever project
            // is current then.
            DumpProjectInfo(builder, _session.Project);
            DumpFeatureFlagInfo(builder);

            var data = builder.ToString();

            // A new GUID per run keeps repeated dumps from overwriting each other. The file is not
            // deleted here.
            string tempFilePath = Path.Combine(Path.GetTempPath(), string.Format("system-dump-{0}.txt", Guid.NewGuid()));

            File.WriteAllText(tempFilePath, data);

            // UseShellExecute lets the OS open the text file with its associated program instead
            // of trying to run it as an executable.
            System.Diagnostics.Process.Start(new ProcessStartInfo(tempFilePath) { UseShellExecute = true });
        }
    }
}
