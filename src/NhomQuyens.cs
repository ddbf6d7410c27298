/*
 * Finds a user's permission groups through NguoiDungThuocNhomQuyen links, selecting the NhomQuyen
 * rows whose Id is among the linked ids; the user is given either by id or by email.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Repository for table:NhomQuyen
/// </summary>
namespace QUADARIO.KhachHang
{
    public class NhomQuyens : Repository<NhomQuyen>
    {
        public IEnumerable<NhomQuyen> LayDanhSachNhomQuyenTheoNguoiDung(int? id)
        {
            var dsThuocNhomQuyen = KhachHangContext.NguoiDungThuocNhomQuyens.All("NguoiDungId=@0", null, 0, id);
            var parmId = dsThuocNhomQuyen.CommaSeparate(t => t.NhomQuyenId);
            return KhachHangContext.NhomQuyens.All("Id IN (" + parmId + ")");
        }
        public IEnumerable<NhomQuyen> LayDanhSachNhomQuyenTheoNguoiDung(string email)
        {
            // The user is matched on Email or TenDangNhap; when nobody matches, null is passed as
            // the id.
            var dsThuocNhomQuyen = KhachHangContext.NguoiDungThuocNhomQuyens.All("NguoiDungId=@0", null, 0, KhachHangContext.NguoiDungs.Single("Email=@0 or TenDangNhap=@0",email)?.Id);
            var parmId = dsThuocNhomQuyen.CommaSeparate(t => t.NhomQuyenId);
            return  KhachHangContext.NhomQuyens.All("Id IN (" + parmId + ")");
        }
    }
}
