using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.CalcEngine;

namespace Dratanor.Oak.Core.Processes.DataProcesses
{
    /// <summary>
    /// Takes a <see cref="IData"/> instance, calculates any cells containing a formula,
    /// and produces a new instance of <see cref="IData"/> that is ready for use and display.
    /// </summary>
    public readonly struct CalculateFormulasProcess : IProcess<IData, IData>
    {
        private readonly IDataBroker dataBroker;
        private readonly DataServiceKey dataServiceKey;
        private readonly bool shouldRecalculate;
        private readonly bool shouldClearContext;

        public CalculateFormulasProcess(
            IDataBroker dataBroker, 
            DataServiceKey dataServiceKey,
            bool shouldRecalculate = false,
            bool shouldClearContext = false)
        {
            this.dataBroker = dataBroker;
            this.dataServiceKey = dataServiceKey;
            this.shouldRecalculate = shouldRecalculate;
            this.shouldClearContext = shouldClearContext;
        }

        /// <summary>
        /// The context is cleared before calculating, so with both flags set the calculation starts
        /// from an empty context for this data service.
        /// </summary>
        public IData Resolve(IData input)
        {
            if(shouldClearContext)
                dataBroker.ClearData(dataServiceKey);
            return dataBroker.CalculateData(dataServiceKey, input, shouldRecalculate);
        }
    }
}
