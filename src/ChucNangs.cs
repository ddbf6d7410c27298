
/// <summary>
/// Repository for table:ChucNang
/// </summary>
namespace QUADARIO.KhachHang
{
    public class ChucNangs: Repository<ChucNang>
    {
        public ChucNangs()
        {

        }
    }
}
