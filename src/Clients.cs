
/// <summary>
/// Repository for table:Client
/// </summary>
namespace QUADARIO.KhachHang
{
    public class Clients : Repository<Client>
    {
        public Clients()
        {

        }
    }
}
