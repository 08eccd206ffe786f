/*
 * Lists the bundled render tests as items that each show a preview image and name and offer a
 * command that loads the test into the project currently in the pipeline. The constructor loads
 * every test package once and wraps each in an item sharing one generator and the pipeline.
 * Running an item's command reads the pipeline's last input, swaps in the test content and pushes
 * the result back.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Dratanor.Events;
    using Dratanor.Library.Commands;
    using Dratanor.Library.Meta;
    using Dratanor.Library.MVVM;
    using Dratanor.Oak.Core.DocumentModel;
    using Dratanor.Oak.Core.Processes;
    using Dratanor.Oak.UI;
    using Testing;

    public partial class TestRenderGallery : UserControl, IViewableWithMetaData
    {
        private readonly RenderTestGenerator _generator;
        private readonly IProjectPipeline _projectPipeline;
        private EventSource<IViewableWithMetaData, EventArgs> _metaDataChanged;

        public TestRenderGallery(IProjectPipeline projectPipeline)
        {
            this.InitializeComponent();
            this._projectPipeline = projectPipeline ?? throw new ArgumentNullException(nameof(projectPipeline));

            this._generator = new RenderTestGenerator();
            // Packages are loaded eagerly, one per test file name, in the order the generator
            // returns the names.
            this.Items = new ObservableCollection<ItemVM>(
                RenderTestGenerator.GetTestFileNames().Select(x => RenderTestGenerator.GetTestPackage(x)).Select(this.CreateItemVM));
        }

        public ObservableCollection<ItemVM> Items { get; }

        private ItemVM CreateItemVM(RenderTestGenerator.RenderTestPackage package)
        {
            return new ItemVM(package, this._generator, this._projectPipeline);
        }

        /// <summary>
        /// A new metadata object is built on each read.
        /// </summary>
        public IUIMetaData MetaData => new ManualMetaData("Test renders", AbstractIcons.Gallery);

        public IEvent<IViewableWithMetaData, EventArgs> MetaDataChanged => this._metaDataChanged.Get();

        public class ItemVM
        {
            private RenderTestGenerator.RenderTestPackage _package;

            public ItemVM(
                RenderTestGenerator.RenderTestPackage package,
                RenderTestGenerator generator,
                IProjectPipeline projectPipeline)
            {
                this._package = package;
                this.Insert = new RelayCommand(() =>
                    {
                        // The test project file is read each time the command runs, not when the
                        // item is created.
                        var project = generator.GetProjectFromFile(package.ProjectFilePath);
                        var selectedProject = projectPipeline.LastInput;
                        // Only the first page takes part: its objects are replaced by those of the
                        // test project's first page, and First throws if either document has no
                        // pages.
                        var selectedPage = selectedProject.Document.Pages.First();
                        var objects = project.Document.Pages.First().Objects;

                        // Resources and data services are replaced with the test project's, while
                        // the rest of the current project is kept.
                        selectedProject = selectedProject
                                        .WithDocument(
                                            selectedProject.Document
                                                .ReplacePage(selectedPage.WithObjects(objects)))
                                        .WithResources(project.Resources)
                                        .WithDataServices(project.DataServices);
                        projectPipeline.Push(selectedProject);
                    });
            }

            public string ImagePath => this._package.Image;

            public ICommand Insert { get; }

            public string Name => this._package.Id;
        }
    }
}
