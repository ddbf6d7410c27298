
/// <summary>
/// Repository for table:Error
/// </summary>
namespace QUADARIO.KhachHang
{
    public class Errors : Repository<Error>
    {
        public Errors()
        {
        }
    }
}
