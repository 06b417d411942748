/*
 * Wraps a filter value as a query fragment; for example, Components("abc").ToString() gives
 * "&filter=abc".
 */
namespace ObleVan.PlacesSearchBar
{
#pragma warning disable
	public class Components
    {
        private string components;

        public Components(string components)
        {
            this.components = components;
        }

        #region override
        public override string ToString()
        {
            return "&filter=" + components;
        }
        #endregion
    }
}
