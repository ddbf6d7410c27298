/*
 * Loads one NguoiDung and, when found, attaches its permission-group links, permission groups,
 * work-group memberships, work groups and NhanVien records, each fetched by the user's id through
 * other repositories in KhachHangContext. A missing user comes back as null with nothing loaded.
 */
using System.Collections.Generic;
using System.Linq;

namespace QUADARIO.KhachHang
{
    public class NguoiDungs : Repository<NguoiDung>
    {
        public List<PhongBan> DanhSachDonVi { get; set; }
        public override NguoiDung Single(int? id)
        {
            var nguoiDung = base.Single(id);
            if (nguoiDung != null)
            {
                nguoiDung.DanhSachNguoiDungThuocNhomQuyenCuaNguoiDung= KhachHangContext.NguoiDungThuocNhomQuyens.All("NguoiDungId=@0", null, 0, nguoiDung.Id).ToList();
                // These two lists come from helpers that query the link tables again rather than
                // reusing the link lists loaded just before them.
                nguoiDung.DanhSachNhomQuyenCuaNguoiDung = KhachHangContext.NhomQuyens.LayDanhSachNhomQuyenTheoNguoiDung(nguoiDung.Id).ToList();
                nguoiDung.DanhSachNguoiThamGiaNhomCuaNguoiDung = KhachHangContext.NguoiDungThamGiaNhoms.All("NguoiDungId=@0", null, 0, nguoiDung.Id).ToList();
                nguoiDung.DanhSachNhomLamViecCuaNguoiDung = KhachHangContext.NhomLamViecs.LayDanhSachNhomLamViecTheoNguoiDung(nguoiDung.Id).ToList();
                nguoiDung.DanhSachThongTinNhanVienCuaNguoiDung = KhachHangContext.NhanViens.All("NguoiDungId = @0", null, 0, nguoiDung.Id).ToList();
            }
            return nguoiDung;
        }
    }
}
