
/*
 * Repository for DanhSachNgayNghi entities, with every operation inherited from Repository.
 */
namespace QUADARIO.KhachHang
{
    public class DanhSachNgayNghis : Repository<DanhSachNgayNghi>
    {
        public DanhSachNgayNghis() { }
    }
}
