/*
 * Row shape returned by EMSDbContext.iter_charlist_to_table, with listpos and str columns.
 */
namespace MelmeLin.Admin.Interfaces.Entities.EMS
{
public partial class iter_charlist_to_table_Result
{

    public int listpos { get; set; }

    public string str { get; set; }

}

} // namespace MelmeLin.Admin.Interfaces.Entities.EMS
