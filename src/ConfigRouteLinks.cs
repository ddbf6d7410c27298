
/// <summary>
/// Repository for table:ConfigRouteLink
/// </summary>
namespace QUADARIO.KhachHang
{
    public class ConfigRouteLinks: Repository<ConfigRouteLink>
    {
        public ConfigRouteLinks()
        {

        }
    }
}
