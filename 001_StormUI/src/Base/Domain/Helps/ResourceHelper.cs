using System.Resources;

namespace Storm.Base.Domain.Helps
{
    public static class ResourceHelper
    {
        /// <summary>Keeps the manager with the ones that shared texts are looked up in.</summary>
        public static void AddResourceManager(ResourceManager manager)
        {
            Component.ResourceHelper.Register(manager);
        }
    }
}
