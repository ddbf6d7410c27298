
/// <summary>
/// Repository for table:CauHinhChung
/// </summary>
namespace QUADARIO.KhachHang
{
    public class CauHinhChungs: Repository<CauHinhChung>
    {
        public CauHinhChungs()
        {

        }
    }
}
