/*
 * Air travel: the destination is reached only when both countries have an airport.
 */
using System;
using System.Linq;

namespace Travel
{
    public class Airplane : Transporter
    {
        public Country transport(Country from, Country to)
        {
            // Otherwise the origin is returned unchanged, never null.
            if (from.getAerial() && to.getAerial())
            {
                return to;
            }
            else return from;
        }

        public override String ToString()
        {
            return "airplane";
        }
    }
}
