/*
 * Holds a car entry: an id, distance, per-km price and coordinates as doubles, plus an address and
 * two status strings.
 */
namespace Travel.Model
{
    public class ListCar
    {
        public string Id { get; set; }
        public double Distance { get; set; }
        public double KMPrice { get; set; }
        public double lat { get; set; }
        public double logg { get; set; }
        public string Address { get; set; }
        public string IsPassy { get; set; }
        public string SearchScope { get; set; }
    }
}
