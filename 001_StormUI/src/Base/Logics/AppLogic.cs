/*
 * Asks the server for its published version with a GET on "apps/version", run on a pool thread so
 * callers can await it.
 */
using Storm.Domain.Models;
using System.Threading.Tasks;

namespace Storm.Base.Logics
{
    public class AppLogic : TBaseAPILogic<App, int, AppLogic>
    {
        public Task<Storm.Domain.OutfaceModels.Version> GetServerVersionAsync()
        {
            return Task.Run(() => Send<Storm.Domain.OutfaceModels.Version>("GET", Resource + "/version", null));
        }
    }
}
