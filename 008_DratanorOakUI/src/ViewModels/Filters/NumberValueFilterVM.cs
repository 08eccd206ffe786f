/*
 * Edits a numeric filter's operator, comparand, context and value source. Each editor's set
 * command turns the chosen value into a new immutable filter through the matching With method.
 * UpdateFromFilter pushes a given filter's operator, comparand and context back into their editors
 * and refreshes IsOperationVisible. The value source editor comes from the view model factory and
 * wraps an observer keyed by the filter, and this class disposes it.
 */
using System;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.ExtraServices;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.Filters
{
    public sealed class NumberValueFilterVM : FilterImmutableBaseVM<NumberValueFilter>, IDisposable
    {
        public NumberValueFilterVM(NumberValueFilter filter, IViewModelFactory viewModelFactory, IFilterValueSourceObserverFactory filterValueSourceObserverFactory, PageObjectKey pageObjectKey) : base(filter)
        {
            OperatorProperty = new EnumPropertyEditVM<NumberValueFilterOperator>(filter.Operator)
            {
                SetValueCommand = ChangeCommand<NumberValueFilterOperator>((f, v) => f.WithOperator(v))
            };

            ComparandProperty = new NumberPropertyEditVM(filter.Comparand)
            {
                SetValueCommand = ChangeCommand<double>((f, v) => f.WithComparand(v))
            };

            // The observer is created once from the key of the filter given to the constructor.
            var valueSourceObserver = filterValueSourceObserverFactory.Create(filter.GetKey());
            
            ValueSourceProperty = viewModelFactory.Create<SourceValueServiceVM>(x => x.Set(pageObjectKey, valueSourceObserver)); 
            // The result of WithValueSource is cast to NumberValueFilter to fit this typed change
            // command, and a result of any other type makes the cast throw InvalidCastException.
            ValueSourceProperty.SetValueCommand = ChangeCommand<ValueSource>((f, v) => (NumberValueFilter)f.WithValueSource(v));

            ContextProperty = new EnumPropertyEditVM<NumberFilterContext>(filter.Context)
            {
                SetValueCommand = ChangeCommand<NumberFilterContext>((f, v) =>
                {
                    // The context decides whether the operator shows, so bindings are told to
                    // re-read IsOperationVisible on a context change.
                    OnPropertyChanged(nameof(IsOperationVisible));
                    return f.WithContext(v);
                })
            };
        }

        public IPropertyEditVM<double> ComparandProperty { get; }

        public EnumPropertyEditVM<NumberFilterContext> ContextProperty { get; }

        /// <summary>
        /// The operator is hidden only when the context is Value.
        /// </summary>
        public bool IsOperationVisible => Filter.Context != NumberFilterContext.Value;

        public IPropertyEditVM<NumberValueFilterOperator> OperatorProperty { get; }

        public SourceValueServiceVM ValueSourceProperty { get; }

        /// <summary>
        /// Only the value source editor is disposed, because the other editors are created
        /// directly.
        /// </summary>
        public void Dispose()
        {
            ValueSourceProperty.Dispose();
        }

        protected override void UpdateFromFilter(NumberValueFilter filter)
        {
            ComparandProperty.UpdateValue(filter.Comparand);
            OperatorProperty.UpdateValue(filter.Operator);
            ContextProperty.UpdateValue(filter.Context);
            // IsOperationVisible is computed from Filter.Context with no backing field. Raising it
            // here lets bindings follow a context that arrives with a new filter.
            OnPropertyChanged(nameof(IsOperationVisible));
        }
    }
}
