/*
 * Four string properties with no behavior; every value, including the version, is kept as text.
 */
namespace Travel.Model
{
    public class AppConstraintClass
    {

        public string ID { get; set; }
        public string AppVersion { get; set; }
        public string UpDateNessary { get; set; }
        public string AllowDistanse { get; set; }
    }
}
