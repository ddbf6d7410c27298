/*
 * Department repository that hides the department named Root from All and Paged, loads
 * DonViPhanMem links in Single, and finds a user's departments through NhanVien rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

/// <summary>
/// Repository for table:PhongBan
/// </summary>
namespace QUADARIO.KhachHang
{
    public class PhongBans : Repository<PhongBan>
    {
        public IEnumerable<PhongBan> LayDanhSachPhongBanTheoNguoiDung(int? nguoiDungId)
        {
            var dsNhanVien = KhachHangContext.NhanViens.All("NguoiDungId =@0", null, 0, nguoiDungId);
            var parmId = dsNhanVien.CommaSeparate(t => t.PhongBanId);
            return KhachHangContext.PhongBans.All("Id In (" + parmId + ")");
        }
        public override IEnumerable<PhongBan> Paged(out int totalRows, string where = null, string orderBy = null, int page = 0, int pageSize = 10, params object[] parms)
        {
            // The caller's condition is wrapped in parentheses before AND, so an OR inside it
            // cannot bypass the Root filter: "a=1 OR b=2" becomes "(a=1 OR b=2) AND ISNULL(Ten,
            // '') != 'Root'".
            var result = base.Paged(out totalRows, (where.IsNullOrEmpty() ? "" : "(" + where + ") AND ") + "ISNULL(Ten, '') != 'Root'", orderBy, page, pageSize, parms);

            return result;
        }
        public override IEnumerable<PhongBan> All(string where = null, string orderBy = null, int top = 0, params object[] parms)
        {
            // Root is removed in memory after the query, so when top is set, fewer than top rows
            // can come back.
            var result = base.All(where, orderBy, top, parms).Where(i => i.Ten != "Root");

            return result;
        }
        public override PhongBan Single(int? id)
        {
            var phongBan= base.Single(id);
            if (phongBan == null) return null;

            phongBan.DonViPhanMems= KhachHangContext.DonViPhanMems.All("DonViId =@0",null,0,id).ToList();
            return phongBan;
        }
    }
}
