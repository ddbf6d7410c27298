
/// <summary>
/// Repository for table:Menu
/// </summary>
namespace QUADARIO.KhachHang
{
    public class Menus : Repository<Menu>
    {
        public Menus()
        {
        }
    }
}
