/*
 * Wrapper whose profile holds a user id, a process id and the string fields NewItem1 to NewItem3.
 */
namespace Travel.Model
{
    public class ProfileClass
    {
        public ProfileClassData profile { get; set; }
    }

    public class ProfileClassData
    {
        public string UserId { get; set; }
        public string ProcessID { get; set; }

        public string NewItem1 { get; set; }
        public string NewItem2 { get; set; }
        public string NewItem3 { get; set; }
    }
}
