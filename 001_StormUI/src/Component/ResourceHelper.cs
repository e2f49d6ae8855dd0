using System.Collections.Generic;
using System.Linq;
using System.Resources;

namespace Storm.Component
{
    /// <summary>The resource managers of the modules; shared texts are looked up in them in the order registered.</summary>
    public static class ResourceHelper
    {
        private static readonly List<ResourceManager> Managers = new List<ResourceManager>();

        public static void Register(ResourceManager manager)
        {
            if (!Managers.Contains(manager))
            {
                Managers.Add(manager);
            }
        }

        /// <summary>The first registered text of that name, else the name itself.</summary>
        public static string GetString(string name)
        {
            return Managers.Select(x => x.GetString(name)).FirstOrDefault(x => x != null) ?? name;
        }
    }
}
