/*
 * An Entry subclass that adds no members; only its type differs.
 */
using Xamarin.Forms;

namespace Travel.Model
{
    public class RoundedEntry : Entry
    {
    }
}
