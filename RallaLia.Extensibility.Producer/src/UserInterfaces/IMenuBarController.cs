using System.Collections.Generic;

namespace RallaLia.Extensibility.Producer.UserInterfaces
{
    /// <summary>
    /// A class which manages IMenuBar objects
    /// </summary>
    public interface IMenuBarController
    {
        /// <summary>
        /// Returns a list of IMenuBar objects, based on their chosen name
        /// </summary>
        /// <returns>list of IMenuBar objects</returns>
        IDictionary<string, IMenuBar> GetMenuBars();
    }
}
