/*
 * Holds a country's name, island label, and whether it is coastal or has an airport; these values
 * are set only at construction and read by the transport rules.
 */
using System;

namespace Travel
{
    public class Country
    {
        private string name;
        private string isle;
        private bool isCoastal;
        private bool hasAirport;

        /// <summary>
        /// Arguments map in order: name, island, coastal, airport.
        /// </summary>
        public Country(String n, String c, bool s, bool a)
        {
            name = n;
            isle = c;
            isCoastal = s;
            hasAirport = a;
        }

        public override String ToString()
        {
            return name;
        }

        public String getIsland()
        {
            return isle; 
        }

        public Boolean getCoastal()
        {
            return isCoastal;
        }

        public Boolean getAerial()
        {
            return hasAirport;
        }
    }
}
