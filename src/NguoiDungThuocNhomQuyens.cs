
/// <summary>
/// Repository for table:NguoiDungThuocNhomQuyen
/// </summary>
namespace QUADARIO.KhachHang
{
    public class NguoiDungThuocNhomQuyens: Repository<NguoiDungThuocNhomQuyen>
    {
        public NguoiDungThuocNhomQuyens()
        {
        }
    }
}
