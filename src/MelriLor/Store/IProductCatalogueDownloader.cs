using System.Collections;

namespace MelriLor.Store
{
    /// <summary>
    /// Fetches the latest product catalogue and loads it into the StoreManager's catalogue.
    /// </summary>
    public interface IProductCatalogueDownloader
    {
        IEnumerator Download();
    }
}
