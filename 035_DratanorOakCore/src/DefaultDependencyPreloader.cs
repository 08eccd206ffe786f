using Dratanor.Library;

namespace Dratanor.Oak.Core;


/// <summary>   
/// Represents default dependency preloader.   
/// </summary>   
public class DefaultDependencyPreloader : DependencyPreloader
{

    /// <summary>   
    /// Loads.   
    /// </summary>   
    public override void Load() {
    } // Load

} // DefaultDependencyPreloader
