/*
 * Three wrappers, each holding a single d value: a bool, an int and a string.
 */
namespace Travel.Model
{
    public class TrueValue
    {
        public bool d { get; set; }
    }


    public class IntValue
    {
        public int d { get; set; }
    }

    public class stringValue
    {
        public string d { get; set; }
    }
}
