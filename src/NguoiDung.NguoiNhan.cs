/*
 * Searches recipients for a dropdown and returns at most ten DropdownDataSelect items. The keyword
 * becomes a quoted full-text phrase, which CONTAINS matches against user full names or PhongBan
 * names. type chooses what is searched: users, departments, units, group nodes, or users and then
 * departments together, and the default behaves like ndpbdv. Where a branch uses pbId and dvId,
 * they are appended as literal integer conditions. An empty keyword returns an empty sequence
 * without touching the database.
 */
using Microsoft.AspNet.Identity.EntityFramework;
using Microsoft.AspNet.Identity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Runtime.Caching;
using System.Data.Entity.Core.Objects;
using System.Linq.Expressions;

namespace QUADARIO.KhachHang
{
    public partial class NguoiDung : Entity<NguoiDung>
    {

        public static IEnumerable<DropdownDataSelect> LayDanhSachNguoiNhan(string EmailNguoiDangNhap = "", string keyword = "", string type = "", int? pbId = null, int? dvId = null)
        {
            var lst = new List<DropdownDataSelect>();
            if (!String.IsNullOrEmpty(keyword))
            {
                // Văn An becomes "Văn An", a CONTAINS phrase; double quotes inside the keyword
                // become spaces so they cannot end the phrase early. This value is @0 in every
                // query below.
                keyword = $"\"{keyword.Replace("\"", " ")}\"";
                // Any type not listed here, including the empty string, runs the default branch.
                switch (type)
                {
                    #region Nguoi Dung
                    case "nd":
                        {
                            // Because these are inner joins, a user appears only with a NhanVien
                            // row whose PhongBanId points at an existing PhongBan and a DonViId
                            // that does too; a user with two NhanVien rows can appear twice.
                            var query = "select top 10 nd.Id ,pb.Id as PhongBanId,dv.Id as DonViId, dv.Ten as TenDonVi,nd.Email,nd.Photo,nd.HoVaTenDem, nd.Ten, pb.Ten as TenPhongBan from NguoiDung nd" + @"
                    join NhanVien nv on nd.Id = nv.NguoiDungId
                    join PhongBan pb on pb.Id=nv.PhongBanId
                    join PhongBan dv on dv.Id = nd.DonViId";

                            // Loai IS NULL keeps out rows with any Loai, such as the khachhang and
                            // vanglai rows that the customer search reads; with pbId 5 and dvId 2
                            // the text gains " AND pb.Id =5 AND dv.Id =2".
                            var where = "nd.Loai is NULL AND Contains (TenDayDu,@0)" + (pbId.HasValue ? " AND pb.Id =" + pbId.Value.ToString() : "") + (dvId.HasValue ? " AND dv.Id =" + dvId.Value.ToString() : "");
                            // The quoted keyword is the only parameter and binds to @0.
                            var lstResult = KhachHangContext.Query(query + " Where " + where, keyword);
                            foreach (var item in lstResult)
                            {
                                var dddl = new DropdownDataSelect();
                                dddl.Loai = "nguoidung";
                                dddl.NguoiDungId = item.Id;
                                // The display name is HoVaTenDem, a space and Ten, so Nguyễn Văn
                                // and An give Nguyễn Văn An.
                                dddl.Ten = item.HoVaTenDem + " " + item.Ten;
                                dddl.Email = item.Email;
                                dddl.UrlImg = item.Photo;
                                dddl.PhongBanId = item.PhongBanId;
                                dddl.TenPB = item.TenPhongBan;
                                dddl.DonViId = item.DonViId;
                                dddl.TenDonVi = item.TenDonVi;
                                lst.Add(dddl);
                            }
                            break;

                        }
                    #endregion

                    #region Phong Ban
                    case "pb":
                        {
                            // The inner join on PhongBanParentId leaves out nodes without a
                            // parent, such as a tree root.
                            var query = "select top 10 pb.Id,pb.Ten,pb.Loai, dv.Id dvId, dv.Ten TenDonVi from PhongBan pb inner join PhongBan dv on dv.Id = pb.PhongBanParentId";
                            // No Loai filter applies, so nodes of every kind can match by name.
                            var lstWhere = " Contains(pb.Ten ,@0)";
                            var lstWhereDv = "";
                            if (dvId != null)
                            {
                                // With a dvId, the node found for it in
                                // SecurityCache.PhongBanTree_V1 yields a list of ids joined by
                                // commas, which then restricts dv.Id. When the list comes back as
                                // '' the unit filter is left off.
                                lstWhereDv = SecurityCache.PhongBanTree_V1.FindNode(t => t.Data.Id == dvId).GetList(t => t.Id, t => t.Ten).CommaSeparate(t => t.Id);
                                if (lstWhereDv != "''")
                                    lstWhere += " AND dv.Id IN (" + lstWhereDv + ")";
                            }
                            var lstResult = KhachHangContext.Query(query + " Where " + lstWhere, keyword);
                            // When nothing matches and a dvId was given, the single result is the
                            // dvId row itself, used both as department and as unit.
                            if (lstResult.Count() == 0 && dvId != null)
                            {
                                var donVi = KhachHangContext.PhongBans.Single(dvId.Value);
                                lst.Add(new DropdownDataSelect
                                {
                                    Loai = donVi.Loai,
                                    PhongBanId = donVi.Id,
                                    TenPB = donVi.Ten,
                                    DonViId = donVi.Id,
                                    TenDonVi = donVi.Ten
                                });
                            }
                            else
                            {
                                foreach (var item in lstResult)
                                {
                                    var dddl = new DropdownDataSelect();
                                    dddl.Loai = item.Loai;
                                    dddl.PhongBanId = item.Id;
                                    dddl.TenPB = item.Ten;
                                    dddl.DonViId = item.dvId;
                                    dddl.TenDonVi = item.TenDonVi;
                                    lst.Add(dddl);
                                }
                            }
                            break;
                        }
                    #endregion

                    #region Don Vi Phong ban lien thong
                    case "dvpblt":
                        {
                            var query = "select top 10 pb.Id,pb.Ten,pb.Loai, dv.Id dvId, dv.Ten TenDonVi from PhongBan pb inner join PhongBan dv on dv.Id = pb.PhongBanParentId";
                            var where = " Contains(pb.Ten ,@0)";
                            // Keeps unit nodes plus departments flagged IsNhanHSLienThong, with
                            // ISNULL reading a missing flag as 0; pbId and dvId play no part here.
                            var lstResult = KhachHangContext.Query(query + " Where (pb.Loai='donvi' or (pb.Loai='phongban' and ISNULL(pb.IsNhanHSLienThong,0)=1)) and " + where, keyword);
                            foreach (var item in lstResult)
                            {
                                var dddl = new DropdownDataSelect();
                                dddl.PhongBanId = item.Id;
                                dddl.TenPB = item.Ten;
                                dddl.Loai = item.Loai;
                                dddl.DonViId = item.dvId;
                                dddl.TenDonVi = item.TenDonVi;
                                lst.Add(dddl);
                            }
                            break;
                        }
                    #endregion

                    #region Don Vi
                    case "dv":
                        {
                            // Only nodes with Loai donvi are searched, and dvId narrows the search
                            // to that one unit. PhongBanId and TenPB stay unset on these items.
                            var query = @"select top 10 dv.Id dvId, dv.Loai , dv.Ten TenDonVi from PhongBan dv";
                            var lstWhereDv = "Contains(dv.Ten ,@0)";
                            if (dvId != null)
                                lstWhereDv = "Contains(dv.Ten ,@0) And dv.Id =" + dvId.ToString();
                            var lstResult = KhachHangContext.Query(query + " Where dv.loai='donvi' and " + lstWhereDv, keyword);
                            foreach (var item in lstResult)
                            {
                                var dddl = new DropdownDataSelect();
                                dddl.Loai = item.Loai;
                                dddl.DonViId = item.dvId;
                                dddl.TenDonVi = item.TenDonVi;
                                lst.Add(dddl);
                            }
                            break;
                        }
                    #endregion

                    #region Don Vi, Phong Ban
                    case "dvpb":
                        {
                            // The left join keeps parentless nodes, with dvId and TenDonVi null. A
                            // dvId filter drops them again, since a null dv.Id never equals it.
                            // Nodes of Loai nhom are excluded.
                            var query = @"select top 10 pb.Id, pb.Ten, pb.Loai , dv.Id dvId, dv.Ten TenDonVi from PhongBan pb
                                left join PhongBan dv on dv.Id = pb.PhongBanParentId";
                            var lstWhere = "Contains(pb.Ten,@0)" + (dvId != null ? " AND dv.Id =" + dvId.Value.ToString() : "");
                            var lstResult = KhachHangContext.Query(query + " Where pb.Loai != 'nhom' and " + lstWhere, keyword);
                            foreach (var item in lstResult)
                            {
                                var dddl = new DropdownDataSelect();
                                dddl.Loai = item.Loai;
                                dddl.PhongBanId = item.Id;
                                dddl.TenPB = item.Ten;
                                dddl.DonViId = item.dvId;
                                dddl.TenDonVi = item.TenDonVi;
                                lst.Add(dddl);
                            }
                            break;
                        }
                    #endregion

                    #region Don Vi Phong ban Nhom
                    case "dvpbNhom":
                        {
                            // Loai here comes from the parent, not from the matched node, so
                            // parentless rows come back with a null Loai.
                            var query = @"select top 10 pb.Id,pb.Ten,dv.Loai , dv.Id dvId, dv.Ten TenDonVi from PhongBan pb
                                left join PhongBan dv on dv.Id = pb.PhongBanParentId";
                            var lstWhere = "Contains(pb.Ten,@0)" + (dvId != null ? " AND dv.Id =" + dvId.Value.ToString() : "");
                            // The keyword and dvId filter are repeated in both OR branches: group
                            // nodes, or top-level nodes with neither PhongBanParentId nor
                            // PhongBanTheoNhomParentId. With a dvId the second branch cannot
                            // match, because its dv side is null.
                            var lstResult = KhachHangContext.Query(query + " Where (pb.Loai = 'nhom' and " + lstWhere + ") or (pb.PhongBanParentId is null and pb.PhongBanTheoNhomParentId is null and " + lstWhere + ") ", keyword);
                            foreach (var item in lstResult)
                            {
                                var dddl = new DropdownDataSelect();
                                dddl.Loai = item.Loai;
                                dddl.PhongBanId = item.Id;
                                dddl.TenPB = item.Ten;
                                dddl.DonViId = item.dvId;
                                dddl.TenDonVi = item.TenDonVi;
                                lst.Add(dddl);
                            }
                            break;
                        }
                    #endregion

                    #region Danh sach nguoi nhan trong noi bo
                    case "ndpbdv":
                        {
                            //Nguoi Dung
                            var queryND = @"select nd.Id ,pb.Id as PhongBanId, dv.Id as DonViId, dv.Ten as TenDonVi, nd.Email,nd.Photo,nd.HoVaTenDem, nd.Ten, pb.Ten as TenPhongBan from NguoiDung nd
                    join NhanVien nv on nd.Id = nv.NguoiDungId
                    join PhongBan pb on pb.Id=nv.PhongBanId
                    join PhongBan dv on dv.Id = nd.DonViId";
                            var whereND = "nd.Loai IS NULL and Contains (TenDayDu,@0)" + (pbId != null ? " AND pb.Id =" + pbId.Value.ToString() : "") + (dvId != null ? " AND dv.Id =" + dvId.Value.ToString() : "");
                            var ndLstResult = KhachHangContext.Query(queryND + " Where " + whereND, keyword);
                            // Each user item is tagged Loai nguoidung, so callers can tell users
                            // from department items, whose Loai comes from PhongBan.
                            var ddndResult = ndLstResult.Select(item => new DropdownDataSelect()
                            {
                                Loai = "nguoidung",
                                NguoiDungId = item.Id,
                                Ten = item.HoVaTenDem + " " + item.Ten,
                                Email = item.Email,
                                UrlImg = item.Photo,
                                PhongBanId = item.PhongBanId,
                                TenPB = item.TenPhongBan,
                                DonViId = item.DonViId,
                                TenDonVi = item.TenDonVi,
                            });
                            // AddRange runs the deferred Select once and copies its items into
                            // lst.
                            lst.AddRange(ddndResult);
                            //Phong Ban
                            var queryPB = "select pb.Id,pb.Ten, pb.Loai , dv.Id dvId, dv.Ten TenDonVi from PhongBan pb" + @"
                                join PhongBan dv on dv.Id = pb.PhongBanParentId";
                            // dvId narrows departments by their parent; pbId is not applied to
                            // them.
                            var wherePB = "Contains( pb.Ten,@0)" + (dvId != null ? " AND dv.Id =" + dvId.Value.ToString() : "");
                            var pbResult = KhachHangContext.Query(queryPB + " Where " + wherePB, keyword);
                            var ddpbResult = pbResult.Select(item => new DropdownDataSelect()
                            {
                                Loai = item.Loai,
                                PhongBanId = item.Id,
                                TenPB = item.Ten,
                                DonViId = item.dvId,
                                TenDonVi = item.TenDonVi,
                            });
                            lst.AddRange(ddpbResult);
                            break;
                        }
                    #endregion

                    // Runs the same two queries and the same mapping as ndpbdv.
                    default:
                        {
                            //Nguoi Dung
                            var queryND = @"select nd.Id ,pb.Id as PhongBanId, dv.Id as DonViId, dv.Ten as TenDonVi, nd.Email,nd.Photo,nd.HoVaTenDem, nd.Ten, pb.Ten as TenPhongBan from NguoiDung nd" + @"
                    join NhanVien nv on nd.Id = nv.NguoiDungId
                    join PhongBan pb on pb.Id=nv.PhongBanId
                    join PhongBan dv on dv.Id = nd.DonViId";
                            var whereND = "nd.Loai IS NULL and Contains (TenDayDu,@0)" + (pbId != null ? " AND pb.Id =" + pbId.Value.ToString() : "") + (dvId != null ? " AND dv.Id =" + dvId.Value.ToString() : "");
                            var ndLstResult = KhachHangContext.Query(queryND + " Where " + whereND, keyword);
                            var ddndResult = ndLstResult.Select(item => new DropdownDataSelect()
                            {
                                Loai = "nguoidung",
                                NguoiDungId = item.Id,
                                Ten = item.HoVaTenDem + " " + item.Ten,
                                Email = item.Email,
                                UrlImg = item.Photo,
                                PhongBanId = item.PhongBanId,
                                TenPB = item.TenPhongBan,
                                DonViId = item.DonViId,
                                TenDonVi = item.TenDonVi,
                            });
                            lst.AddRange(ddndResult);
                            //Phong Ban
                            var queryPB = "select pb.Id,pb.Ten, pb.Loai , dv.Id dvId, dv.Ten TenDonVi from PhongBan pb" + @"
                                join PhongBan dv on dv.Id = pb.PhongBanParentId";
                            var wherePB = "Contains( pb.Ten,@0)" + (dvId != null ? " AND dv.Id =" + dvId.Value.ToString() : "");
                            var pbResult = KhachHangContext.Query(queryPB + " Where " + wherePB, keyword);
                            var ddpbResult = pbResult.Select(item => new DropdownDataSelect()
                            {
                                Loai = item.Loai,
                                PhongBanId = item.Id,
                                TenPB = item.Ten,
                                DonViId = item.dvId,
                                TenDonVi = item.TenDonVi,
                            });
                            lst.AddRange(ddpbResult);
                            break;
                        }
                }
            }
            // Take is lazy over lst: with 8 users and 5 departments the caller sees the 8 users
            // and the first 2 departments. In the branches that already ask for TOP 10 it removes
            // nothing.
            return lst.Take(10);
        }
    }
}
