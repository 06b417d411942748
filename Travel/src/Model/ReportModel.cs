/*
 * Wrapper whose complaintObj holds a complaint type, body text and user id as strings.
 */
namespace Travel.Model
{
    public class complaintIn
    {
        public complaintInData complaintObj { get; set; }
    }

    public class complaintInData
    {
        public string Type { get; set; }
        public string complaintBody { get; set; }
        public string userid { get; set; }
    }
}
