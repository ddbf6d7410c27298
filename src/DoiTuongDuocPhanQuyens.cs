
/// <summary>
/// Repository for table:DoiTuongDuocPhanQuyen
/// </summary>
namespace QUADARIO.KhachHang
{
    public class DoiTuongDuocPhanQuyens : Repository<DoiTuongDuocPhanQuyen>
    {
        public DoiTuongDuocPhanQuyens()
        {
        }
    }
}
