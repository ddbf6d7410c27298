
/// <summary>
/// Repository for table:LichSuNguoiDung
/// </summary>
namespace QUADARIO.KhachHang
{
    public class LichSuNguoiDungs: Repository<LichSuNguoiDung>
    {
        public LichSuNguoiDungs()
        {
        }
    }
}
