/*
 * Sea travel: the destination is reached only when both countries are coastal.
 */
using System;
using System.Linq;

namespace Travel
{
    public class Boat : Transporter
    {
        public Country transport(Country from, Country to)
        {
            // If either country is inland, the origin comes back unchanged.
            if (from.getCoastal() && to.getCoastal())
            {
                return to;
            }
            else return from;
        }

        public override String ToString()
        {
            return "boat";
        }
    }
}
