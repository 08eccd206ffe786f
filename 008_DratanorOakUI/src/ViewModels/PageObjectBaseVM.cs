/*
 * Base for editors of one page object type that treat the object as a value. An edit applies a
 * transform that produces a new object, stores it locally and reports it through SetValueCommand.
 * UpdateValue replaces the object from an incoming pipeline result and lets the subclass refresh
 * itself.
 */
using System;
using System.Windows.Input;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.UI.ViewModels
{
    public abstract class PageObjectBaseVM<TPageObject> : ViewModelBase, IPropertyEditVM<IPageObjectResult, IPageObject>
        where TPageObject : class, IPageObject
    {
        protected PageObjectBaseVM(TPageObject pageObject)
        {
            _pageObject = pageObject ?? throw new ArgumentNullException(nameof(pageObject));
        }

        public TPageObject PageObject => _pageObject;
        private TPageObject _pageObject;

        public ICommand SetValueCommand { get; set; }

        protected ICommand ChangeCommand<TValue>(Func<TPageObject, TValue, TPageObject> pageObjectChange)
        {
            return new RelayCommand<TValue>((value) => ChangePageObject(m => pageObjectChange(m, value)));
        }

        protected void ChangePageObject(Func<TPageObject, TPageObject> pageObjectChange)
        {
            var newPageObject = pageObjectChange(_pageObject);
            // The local copy is replaced before SetValueCommand runs. With no command assigned,
            // the change is kept here but reported nowhere.
            _pageObject = newPageObject;
            SetValueCommand?.Execute(newPageObject);
        }

        protected abstract void UpdateFromPageObject(TPageObject pageObject, IPageObjectResult pageObjectResult);

        public void UpdateValue(IPageObjectResult value)
        {
            // The cast throws if the result holds a page object of another type.
            _pageObject = (TPageObject) value.PageObject;
            UpdateFromPageObject(_pageObject, value);
        }
    }
}
