/*
 * Removes one row or column, named by a data dimension key, from the data held by one data service
 * in the project. The command only carries the keys and the direction. Its handler wraps them in a
 * project process and runs it through the command context. The process finds the service by key,
 * matches its concrete type to build an updated copy with the dimension removed, and swaps that
 * copy into the project's service list.
 */
using Dratanor.Analytics;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Tables;
using System;
using System.Linq;

namespace Dratanor.Oak.Core.Behavior.Commands
{
    /// <summary>
    /// Plain value holder with no argument checks; the handler reads all three properties when it
    /// builds the process.
    /// </summary>
    public sealed class RemoveDataDimensionCommand
    {
        public RemoveDataDimensionCommand(DataDimensionKey dimensionKey, DataServiceKey dataServiceKey, DimensionDirection direction)
        {
            Direction = direction;
            DataServiceKey = dataServiceKey;
            DimensionKey = dimensionKey;
        }


        public DataServiceKey DataServiceKey
        {
            get;
        }

        public DataDimensionKey DimensionKey
        {
            get;
        }


        public DimensionDirection Direction
        {
            get;
        }
    }


    [VisualizeProgress]
    [TrackMetric("dad094d0-6e14-42b5-aec5-4ca3449b678b")]
    public sealed class RemoveDataDimensionCommandHandler : ICommandHandler<RemoveDataDimensionCommand, ICommandContext>
    {
        /// <summary>
        /// The work happens inside the process that the context runs, not directly in this method.
        /// </summary>
        public void Execute(RemoveDataDimensionCommand command, ICommandContext ctx)
        {
            ctx.Run(new RemoveDataDimensionCommandHandler.Process(command.DimensionKey, command.DataServiceKey, command.Direction));
        }

        /// <summary>
        /// Project process that applies the removal to a project value and returns the resulting
        /// project.
        /// </summary>
        private class Process : IProjectProcess
        {
            private readonly DataDimensionKey _dataKey;
            private readonly DataServiceKey _dataServiceKey;
            private readonly DimensionDirection _direction;

            /// <summary>
            /// The parameter names do not match the fields: dimensionKey goes to _dataKey and
            /// dataKey goes to _dataServiceKey. The caller passes the dimension key first and the
            /// service key second.
            /// </summary>
            public Process(DataDimensionKey dimensionKey, DataServiceKey dataKey, DimensionDirection direction)
            {
                _direction = direction;
                _dataServiceKey = dataKey;
                _dataKey = dimensionKey;
            }

            /// <summary>
            /// Each overload handles one concrete service type, because each has its own data type:
            /// embedded and static services hold EmbeddedData, while Excel and random services hold
            /// CompositeData.
            /// </summary>
            private static EmbeddedDataService RemoveDataKeyCore(EmbeddedDataService service, DataDimensionKey dataKeys, DimensionDirection direction)
            {
                // Only Column removes a column; any other direction value removes a row.
                EmbeddedData data2 = direction == DimensionDirection.Column ? service.Data.WithRemovedColumn(dataKeys) : service.Data.WithRemovedRow(dataKeys);
                return service.WithData(data2);
            }

            private static ExcelDataService RemoveDataKeyCore(ExcelDataService service, DataDimensionKey dataKeys, DimensionDirection direction)
            {
                CompositeData data2 = direction == DimensionDirection.Column ? service.Data.WithRemovedColumn(dataKeys) : service.Data.WithRemovedRow(dataKeys);
                return service.WithData(data2);
            }

            private static RandomDataService RemoveDataKeyCore(RandomDataService service, DataDimensionKey dataKeys, DimensionDirection direction)
            {
                CompositeData data2 = direction == DimensionDirection.Column ? service.Data.WithRemovedColumn(dataKeys) : service.Data.WithRemovedRow(dataKeys);
                return service.WithData(data2);
            }

            private static StaticDataService RemoveDataKeyCore(StaticDataService service, DataDimensionKey dataKeys, DimensionDirection direction)
            {
                EmbeddedData data2 = direction == DimensionDirection.Column ? service.Data.WithRemovedColumn(dataKeys) : service.Data.WithRemovedRow(dataKeys);
                return service.WithData(data2);
            }

            public Project ProcessProject(Project project)
            {
                // Takes the first service whose key equals the stored service key. Any later
                // services with the same key are left untouched.
                Dratanor.Data.DataServices.IDataService service = project.DataServices.FirstOrDefault(x => x.Key == _dataServiceKey);
                // If no service has that key, the project is returned unchanged and nothing is
                // removed.
                if (service == null)
                {
                    return project;
                }
                Dratanor.Data.DataServices.IDataService service2;
                ExcelDataService service3;
                // Types are tested in a fixed order: Excel, embedded, random, then static. The
                // first match picks the overload.
                if ((service3 = service as ExcelDataService) != null)
                {
                    service2 = RemoveDataKeyCore(service3, _dataKey, _direction);
                }
                else
                {
                    EmbeddedDataService service4;
                    if ((service4 = service as EmbeddedDataService) != null)
                    {
                        service2 = RemoveDataKeyCore(service4, _dataKey, _direction);
                    }
                    else
                    {
                        RandomDataService service5;
                        if ((service5 = service as RandomDataService) != null)
                        {
                            service2 = RemoveDataKeyCore(service5, _dataKey, _direction);
                        }
                        else
                        {
                            StaticDataService service6;
                            if ((service6 = service as StaticDataService) == null)
                            {
                                // Any other service type stops the process with an exception that
                                // names its runtime type.
                                throw new NotSupportedException($"Unsupported service type: [{service.GetType()}]");
                            }
                            service2 = RemoveDataKeyCore(service6, _dataKey, _direction);
                        }
                    }
                }
                // The original service instance is replaced by its updated copy, so the project is
                // rebuilt with the new service list.
                return project.WithDataServices(project.DataServices.Replace(service, service2));
            }
        }
    }
}
