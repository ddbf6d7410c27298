
/// <summary>
/// Repository for table:NhanVien
/// </summary>
namespace QUADARIO.KhachHang
{
    public class NhanViens: Repository<NhanVien>
    {
        public NhanViens()
        {
        }
    }
}
