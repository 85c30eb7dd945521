/*
 * Plain row type holding an integer listpos and a string str.
 */
namespace MelmeLin.Admin.Interfaces.Entities
{
    public class iter_charlist_to_table_Result
    {
        public int listpos
        {
            get;
            set;
        }

        public string str
        {
            get;
            set;
        }

    }
}
