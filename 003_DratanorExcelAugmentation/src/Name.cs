/*
 * Wraps a core defined name, passing its names through unchanged and wrapping the range it refers
 * to with the stored application.
 */
namespace Dratanor.Excel.Augmentation
{
    internal class Name : IName
    {
        private readonly IApplication _application;
        private readonly Dratanor.Excel.IName _coreName;

        public Name(IApplication application, Dratanor.Excel.IName coreName)
        {
            _application = application;
            _coreName = coreName;
        }

        string IName.Name
        {
            get
            {
                return _coreName.Name;
            }
        }

        public string NameLocal
        {
            get
            {
                return _coreName.NameLocal;
            }
        }

        public IRange RefersToRange
        {
            get
            {
                // A new Range wrapper is built on every read, so two reads return distinct
                // objects.
                return new Range(_application, _coreName.RefersToRange);
            }
        }

        public Scope Scope
        {
            get
            {
                // Only a workbook parent gives workbook scope; any other parent is reported as
                // worksheet scope.
                if ((object)_coreName.Parent is Dratanor.Excel.IWorkbook)
                {
                    return Scope.Workbook;
                }

                return Scope.Worksheet;
            }
        }

    }
}
