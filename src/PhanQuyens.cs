
/// <summary>
/// Repository for table:PhanQuyen
/// </summary>
namespace QUADARIO.KhachHang
{
    public class PhanQuyens : Repository<PhanQuyen>
    {
        public PhanQuyens()
        {
        }
    }
}
