namespace Dratanor.Data.Readers.Excel
{
    using System;
    using System.Collections.Immutable;

    /// <summary>
    /// This is the "wrapping" object containing (potentially) many <see cref="IExcelReadResultComponent"/> items
    /// and the <see cref="IsFaulted"/> property to provide a concise API to check for the state of the result.
    /// </summary>
    internal sealed class ExcelReadResult : IExcelReadResult
    {
        /// <summary>
        /// Private so that instances come only from the factories: IsFaulted is true exactly when
        /// the instance was built by FromError.
        /// </summary>
        private ExcelReadResult(ImmutableArray<IExcelReadResultComponent> components, Exception ex)
        {
            this.Components = components;
            this.Exception = ex;
        }

        /// <inheritdoc/>
        public ImmutableArray<IExcelReadResultComponent> Components { get; }

        /// <inheritdoc/>
        public Exception Exception { get; }

        /// <inheritdoc/>
        public bool IsFaulted => this.Exception != null;

        /// <summary>
        /// Builds a faulted instance
        /// <para>
        ///     A "Faulted" is a result where the execution could not even begin, so every component is faulted as well.</para>
        /// </summary>
        public static ExcelReadResult FromError(Exception exception, IExcelReadRequest source)
        {
            if (exception == null)
            {
                throw new ArgumentNullException(nameof(exception));
            }

            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // The capacity matches the request, so the result holds one faulted component per
            // request component, in the same order.
            var builder = ImmutableArray.CreateBuilder<IExcelReadResultComponent>(
                initialCapacity: source.Components.Length);

            // faulted tasks are created for each component in the request execution
            foreach (IExcelReadRequestComponent t in source.Components)
            {
                // Every component shares the same exception object as the whole result.
                ExcelReadResultComponent faultedTask = ExcelReadResultComponent.FromError(exception, t);
                builder.Add(faultedTask);
            }

            var result = new ExcelReadResult(
                components: builder.ToImmutable(),
                ex: exception);

            return result;
        }

        /// <summary>
        /// Builds a result instance from a collection of component read results
        /// </summary>
        public static ExcelReadResult FromSuccess(ImmutableArray<IExcelReadResultComponent> results)
        {
            // The array is not checked. The result is not faulted even if some of its components
            // are, so callers also check IsFaulted on each component.
            var result = new ExcelReadResult(
                components: results,
                ex: null);

            return result;
        }
    }
}
