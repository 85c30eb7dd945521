/*
 * Same listpos and str shape as the EMS result type, declared in this namespace.
 */
namespace MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices
{
public class cd_iter_charlist_to_table_Result
{

    public int listpos { get; set; }

    public string str { get; set; }

}

} // namespace MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices
