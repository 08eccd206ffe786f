/*
 * Two choices, Export and Replace, for how a data connection is established.
 */
namespace Dratanor.Oak.UI.ViewModels.DataConnections
{
    public enum EstablishConnectionOption
    {
        Export,
        Replace
    }
}
