namespace Dratanor.PowerPoint.Augmentation {
    /// <summary>
    /// The visible label count depends on the series as well as the label collection.
    /// </summary>
    internal sealed class DataLabelCollection : IDataLabelCollection {
        private readonly PowerPoint.IDataLabelCollection _coreDataLabelCollection;

        // Need to access ISeries.HasDataLabels because IDataLabelCollection.Count does not reflect
        // whether data labels are actually rendered. In other words, you can create 10 IDataLabelCollection
        // objects, yet HasDataLabels is false, in which case 0 labels would be rendered by PowerPoint UI.

        private readonly PowerPoint.ISeries _coreSeries;

        public DataLabelCollection(PowerPoint.ISeries coreSeries, PowerPoint.IDataLabelCollection coreDataLabelCollection) {
            _coreSeries = coreSeries;
            _coreDataLabelCollection = coreDataLabelCollection;
        }

        /// <summary>
        /// When the series has no data labels, the count is 0 whatever the core collection reports.
        /// </summary>
        public int Count => _coreSeries.HasDataLabels ? _coreDataLabelCollection.Count : 0;

        /// <summary>
        /// Takes a zero-based index and converts it to the core's one-based one, so 0 reads core
        /// item 1.
        /// </summary>
        public IDataLabel this[int index] => new DataLabel(_coreDataLabelCollection.Item(index + 1));
    }
}
