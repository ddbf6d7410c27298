
/// <summary>
/// Repository for table:PhanMem
/// </summary>
namespace QUADARIO.KhachHang
{
    public class PhanMems: Repository<PhanMem>
    {
        public PhanMems()
        {
        }
    }
}
