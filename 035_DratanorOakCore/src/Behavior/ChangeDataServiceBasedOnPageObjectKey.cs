using System;
using Dratanor.Data.DataServices;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Behavior
{
    /// <summary>
    /// Represents an implementation of a behavior or data service process operating on project scope.
    /// </summary>
    public class ChangeDataServiceBasedOnPageObjectKey : IProjectProcess
    {
        /// <summary>
        /// Represents the process applied to the target data service.
        /// </summary>
        private readonly IProcess<IDataService, IDataService> _dataServiceProcess;
        /// <summary>
        /// Represents the key of the page object with the data service to alter/resolve.
        /// </summary>
        private readonly PageObjectKey _pageObjectKey;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeDataServiceBasedOnPageObjectKey"/> class.
        /// </summary>
        /// <param name="pageObjectKey">The page object's key to look for.</param>
        /// <param name="dataServiceProcess">The process that alters/resolves the data service.</param>
        public ChangeDataServiceBasedOnPageObjectKey(PageObjectKey pageObjectKey, IProcess<IDataService,IDataService> dataServiceProcess)
        {
            _pageObjectKey = pageObjectKey;
            // The page object key is not checked here; a key that is absent surfaces as an
            // exception in ProcessProject.
            _dataServiceProcess = dataServiceProcess ?? throw new ArgumentNullException("dataServiceProcess");
        }

        /// <summary>
        /// Finds the data source key of the page object referenced in _pageObjectKey.
        /// </summary>
        /// <param name="project">The project to look in.</param>
        /// <returns>The data service key.</returns>
        /// <exception cref="InvalidOperationException">Thrown if the page object was not found in the specified project.</exception>
        private DataServiceKey FindDataServiceKey(Project project)
        {
            // Only page objects that are data driven can match, because only they carry a data
            // source key.
            var result = project.FindPageObject<IDataDrivenPageObject>(_pageObjectKey);
            if (result.HasValue == false)
            {
                throw new InvalidOperationException($"Could not find a page object with the given key [{_pageObjectKey}]");
            }

            return result.Value.Result.DataSourceKey;
        }

        /// <inheritdoc />
        public Project ProcessProject(Project project)
        {
            // The key is resolved against the project being processed, so it reflects that
            // project's state.
            var dataServiceKey = FindDataServiceKey(project);
            foreach (var service in project.DataServices)
            {
                if (service.Key == dataServiceKey)
                {
                    // Only the first service with a matching key is replaced, and the method
                    // returns straight away.
                    var replacement = _dataServiceProcess.Resolve(service);
                    return project.WithDataServices(project.DataServices.Replace(service, replacement));
                }
            }

            // This is reached when the page object names a data source that is not among the
            // project's data services.
            throw new InvalidOperationException($"Could not find a data service with the given key [{dataServiceKey}]");
        }
    }
}
