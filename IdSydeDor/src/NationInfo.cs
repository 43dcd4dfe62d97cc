/*
 * Holds an ethnic group name and its numeric code as a string; Nations builds the lookup table
 * from these.
 */
namespace IdSydeDor
{
    public class NationInfo
    {
        private string _nation;
        private string _nationid;

        public NationInfo()
        {

        }
        public string Nation { get { return _nation; } set { _nation = value; } }
        public string NationId { get { return _nationid; } set { _nationid = value; } }
    }
}
