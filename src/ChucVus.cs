
/// <summary>
/// Repository for table:ChucVu
/// </summary>
namespace QUADARIO.KhachHang
{
    public class ChucVus : Repository<ChucVu>
    {
        public ChucVus()
        {
        }
    }
}
