
/// <summary>
/// Repository for table:NguoiDungThamGiaNhom
/// </summary>
namespace QUADARIO.KhachHang
{
    public class NguoiDungThamGiaNhoms: Repository<NguoiDungThamGiaNhom>
    {
        public NguoiDungThamGiaNhoms()
        {
        }
    }
}
