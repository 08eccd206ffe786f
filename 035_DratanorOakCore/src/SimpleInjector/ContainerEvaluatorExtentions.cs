using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Evaluation;
using Dratanor.Oak.Core.Processing;
using ICommandEvaluatorResolver = Dratanor.Oak.Core.Evaluation.ICommandEvaluatorResolver;
using SimpleInjector;
using System.CodeDom.Compiler;

namespace SimpleInjector
{
    [GeneratedCode("EvaluatorRegistrationSourceGenerator", "1.0.0")]
    public static class ContainerEvaluatorExtentions
    {
        [GeneratedCode("EvaluatorRegistrationSourceGenerator", "1.0.0")]
        public static void Grunt_RegisterEvaluatorMapperCollection_From_DratanorOakCoreAssembly(this Container container)
        {
            container.Collection.Append<ICommandEvaluatorResolver, CanDeleteSelectedColumnsEvaluatorResolver>(Lifestyle.Scoped);
            container.Collection.Append<ICommandEvaluatorResolver, CanDeleteSelectedRowsEvaluatorResolver>(Lifestyle.Scoped);
            container.Collection.Append<ICommandEvaluatorResolver, CanGotoPageEvaluatorResolver>(Lifestyle.Scoped);
            container.Collection.Append<ICommandEvaluatorResolver, CanHideSelectedGanttColumnEvaluatorResolver>(Lifestyle.Scoped);
            container.Collection.Append<ICommandEvaluatorResolver, CanPasteEvaluatorResolver>(Lifestyle.Scoped);
            container.Collection.Append<ICommandEvaluatorResolver, CanPasteCellDataEvaluatorResolver>(Lifestyle.Scoped);
            container.Collection.Append<ICommandEvaluatorResolver, CanPasteModifiersEvaluatorResolver>(Lifestyle.Scoped);
            container.Collection.Append<ICommandEvaluatorResolver, CanResetAllSeriesEvaluatorResolver>(Lifestyle.Scoped);
            container.Collection.Append<ICommandEvaluatorResolver, CanResetSortedSelectedChartEvaluatorResolver>(Lifestyle.Scoped);
            container.Collection.Append<ICommandEvaluatorResolver, CanSortSelectedChartByCategoryEvaluatorResolver>(Lifestyle.Scoped);
            container.Collection.Append<ICommandEvaluatorResolver, CanSortSelectedColumnEvaluatorResolver>(Lifestyle.Scoped);
            container.Collection.Append<ICommandEvaluatorResolver, CanSortSelectedRowEvaluatorResolver>(Lifestyle.Scoped);
            container.Collection.Append<ICommandEvaluatorResolver, CanUnhideSelectedColumnsEvaluatorResolver>(Lifestyle.Scoped);
            container.Collection.Append<ICommandEvaluatorResolver, CanUnhideSelectedRowsEvaluatorResolver>(Lifestyle.Scoped);
            container.Collection.Append<ICommandEvaluatorResolver, EnabledWhenDocumentIsNotEditableEvaluatorResolver>(Lifestyle.Scoped);
            container.Collection.Append<ICommandEvaluatorResolver, HasActivePageEvaluatorResolver>(Lifestyle.Scoped);
            container.Collection.Append<ICommandEvaluatorResolver, HasValidLicenseEvaluatorResolver>(Lifestyle.Scoped);
            container.Collection.Append<ICommandEvaluatorResolver, RequiredLicenseCapabilityEvaluatorResolver>(Lifestyle.Scoped);
            container.Collection.Append<ICommandEvaluatorResolver, RequiredSelectedPageObjectQuantityEvaluatorResolver>(Lifestyle.Scoped);
            container.Collection.Append<ICommandEvaluatorResolver, SelectedCategoryAxisCanResetEvaluatorResolver>(Lifestyle.Scoped);
            container.Collection.Append<ICommandEvaluatorResolver, SelectedLabelCanPlaceEvaluatorResolver>(Lifestyle.Scoped);
            container.Collection.Append<ICommandEvaluatorResolver, SelectedValueAxisCanResetScaleEvaluatorResolver>(Lifestyle.Scoped);
            container.Collection.Append<ICommandEvaluatorResolver, SlotPositionsAvailableEvaluatorResolver>(Lifestyle.Scoped);
        }
    }
}
