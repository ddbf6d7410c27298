
/// <summary>
/// Repository for table:DonViPhanMem
/// </summary>
namespace QUADARIO.KhachHang
{
    public class DonViPhanMems: Repository<DonViPhanMem>
    {
        public DonViPhanMems()
        {
        }
    }
}
