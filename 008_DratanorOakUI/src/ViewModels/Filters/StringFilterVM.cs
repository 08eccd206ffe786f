/*
 * Edits a string filter's comparand, operator, context and value source, and each edit returns a
 * new immutable filter from the matching With method. The constructor checks once whether the page
 * object has a Gantt result. That flag, together with the context, decides
 * ShowValueSourceProperties, which is recomputed only when the context editor sets a value.
 * IsOperationVisible and IsSearchTermVisible are read from the current filter, so UpdateFromFilter
 * raises them after copying comparand, operator and context into the editors. Dispose releases the
 * value source editor made by the view model factory.
 */
using System;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.ExtraServices;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.Filters
{
    public sealed class StringFilterVM : FilterImmutableBaseVM<StringFilter>, IDisposable
    {
        public StringFilterVM(StringFilter filter, PageObjectKey pageObjectKey, IViewModelFactory viewModelFactory, IFilterValueSourceObserverFactory filterValueSourceObserverFactory, IResultInspector resultInspector) : base(filter)
        {
            ComparandProperty = new StringPropertyEditVM(filter.Comparand)
            {
                SetValueCommand = ChangeCommand<string>((f, v) => f.WithComparand(v))
            };
            
            // The operator editor offers these eight operators in this order.
            var options = new[]
            {
                EnumPropertyEditVM.CreateOption(StringComparisonOperator.Contains), 
                EnumPropertyEditVM.CreateOption(StringComparisonOperator.NotContains), 
                EnumPropertyEditVM.CreateOption(StringComparisonOperator.Equals), 
                EnumPropertyEditVM.CreateOption(StringComparisonOperator.NotEqual), 
                EnumPropertyEditVM.CreateOption(StringComparisonOperator.IsNotBlank), 
                EnumPropertyEditVM.CreateOption(StringComparisonOperator.IsBlank),
                EnumPropertyEditVM.CreateOption(StringComparisonOperator.StartsWith), 
                EnumPropertyEditVM.CreateOption(StringComparisonOperator.EndsWith)
            };

            // This check runs once here and is captured by the context command below, so a Gantt
            // result that appears or disappears later leaves the flag unchanged.
            var isGantt = resultInspector.FindPageObjectResult<GanttObjectResult>(pageObjectKey) != null;
            
            OperatorProperty = new EnumPropertyEditVM<StringComparisonOperator>(filter.Operator, options)
            {
                SetValueCommand = ChangeCommand<StringComparisonOperator>((f, v) => f.WithOperator(v))
            };

            ContextProperty = new EnumPropertyEditVM<StringFilterContext>(filter.Context)
            {
                SetValueCommand = ChangeCommand<StringFilterContext>((f, v) =>
                {
                    // Example: with no Gantt result, choosing Text gives true and any other
                    // context gives false. With a Gantt result it is false for every context.
                    ShowValueSourceProperties = !isGantt && v == StringFilterContext.Text;
                    // ShowValueSourceProperties has no change notification of its own, so it and
                    // the two visibility properties are raised by hand before the new filter is
                    // returned.
                    OnPropertyChanged(nameof(ShowValueSourceProperties));
                    OnPropertyChanged(nameof(IsOperationVisible));
                    OnPropertyChanged(nameof(IsSearchTermVisible));
                    return f.WithContext(v);
                })
            };
            
            var valueSourceObserver = filterValueSourceObserverFactory.Create(filter.GetKey());
            ValueSourceProperty = viewModelFactory.Create<SourceValueServiceVM>(x => x.Set(pageObjectKey, valueSourceObserver)); 
            // The result of WithValueSource is cast to StringFilter to fit this typed change
            // command, and a result of any other type makes the cast throw InvalidCastException.
            ValueSourceProperty.SetValueCommand = ChangeCommand<ValueSource>((f, v) => (StringFilter)f.WithValueSource(v));
            
            // The starting value follows the same rule as the context command, applied to the
            // constructor's filter.
            ShowValueSourceProperties = !isGantt && filter.Context == StringFilterContext.Text;
        }

        public StringPropertyEditVM ComparandProperty { get; }

        public EnumPropertyEditVM<StringFilterContext> ContextProperty { get; }

        /// <summary>
        /// A data type filter needs no operator, so the operator choice is hidden.
        /// </summary>
        public bool IsOperationVisible => Filter.Context != StringFilterContext.DataType;
        
        /// <summary>
        /// The search term is hidden for a data type filter and for the IsBlank and IsNotBlank
        /// operators.
        /// </summary>
        public bool IsSearchTermVisible => Filter.Context != StringFilterContext.DataType 
                                        && Filter.Operator != StringComparisonOperator.IsBlank
                                        && Filter.Operator != StringComparisonOperator.IsNotBlank;

        public EnumPropertyEditVM<StringComparisonOperator> OperatorProperty { get; }
        
        public bool ShowValueSourceProperties { get; set; }

        public SourceValueServiceVM ValueSourceProperty { get; }

        public void Dispose()
        {
            // Only the value source editor is disposed, because the other editors are created
            // directly.
            ValueSourceProperty.Dispose();
        }

        protected override void UpdateFromFilter(StringFilter filter)
        {
            ComparandProperty.UpdateValue(filter.Comparand);
            OperatorProperty.UpdateValue(filter.Operator);
            ContextProperty.UpdateValue(filter.Context);
            
            OnPropertyChanged(nameof(IsOperationVisible));
            // IsSearchTermVisible also depends on Operator, so raising both properties lets
            // bindings follow an Operator or Context change that arrives with a new filter.
            OnPropertyChanged(nameof(IsSearchTermVisible));
        }
    }
}
