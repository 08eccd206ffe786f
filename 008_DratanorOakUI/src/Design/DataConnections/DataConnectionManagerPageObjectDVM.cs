namespace Dratanor.Oak.UI.Design.DataConnections
{
    /// <summary>
    /// Design-time stand-in of a data connection entry of a page object: a description and the
    /// name of the page it sits on.
    /// </summary>
    internal abstract class DataConnectionManagerPageObjectDVM
    {
        protected DataConnectionManagerPageObjectDVM() : this("Sales by region", "Slide 3")
        {
        }

        protected DataConnectionManagerPageObjectDVM(string description, string pageName)
        {
            Description = description;
            PageName = pageName;
        }

        public string Description { get; }

        public bool HideBottomConnector { get; set; }

        public abstract bool IsFetching { get; }

        public string PageName { get; }
    }
}
