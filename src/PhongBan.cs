/*
 * Department entity whose insert, update and delete also maintain its DonViPhanMem links to
 * software and clear cached department data. Insert and Update write the department and its links
 * through one NDUnitOfWork and complete it before clearing the cache keys. Delete runs direct SQL
 * that removes the department's users, staff, staff positions and software links before the
 * department row itself. Static helpers find a user's departments through their NhanVien rows and
 * search department names by free text for dropdowns.
 */
using System;
using System.Collections.Generic;

namespace QUADARIO.KhachHang
{
    public class PhongBan : Entity<PhongBan>
    {
        /// <summary>
        /// The lists start empty so Insert and Update can iterate them without null checks.
        /// </summary>
        public PhongBan()
        {
            DanhSachPhanMem = new List<PhanMem>();
            DanhSachPhongBan = new List<PhongBan>();
            DonViPhanMems = new List<DonViPhanMem>();
        }
        public bool Check { get; set; }
        public List<PhongBan> DanhSachPhongBan { get; set; }
        /// <summary>
        /// Software to link on Insert and Update; each entry becomes one DonViPhanMem row.
        /// </summary>
        public List<PhanMem> DanhSachPhanMem { get; set; }
        /// <summary>
        /// Existing links that Update deletes before inserting new ones; PhongBans.Single fills it.
        /// </summary>
        public List<DonViPhanMem> DonViPhanMems { get; set; }
        public static IEnumerable<PhongBan> LayDanhSachPhongBanNguoiDung(int? nguoiDungId)
        {
            // Departments are found through the user's NhanVien rows, so a user with none gives
            // "Id In ('')" and no departments.
            var dsNhanVien = KhachHangContext.NhanViens.All("NguoiDungId = @0", null, 0, nguoiDungId);
            var parmId = dsNhanVien.CommaSeparate(t => t.PhongBanId);
            var dsPhongBan = KhachHangContext.PhongBans.All("Id In (" + parmId + ")");
            return dsPhongBan;
        }
        public override int Insert()
        {
            using (var unitOfWork = new NDUnitOfWork())
            {


                // The department is inserted first because every link row takes its DonViId from
                // the Id this insert sets.
                unitOfWork.Insert(this);
                foreach (var phanMem in DanhSachPhanMem)
                {
                    var donViPhanMem = new DonViPhanMem();
                    donViPhanMem.DonViId = Id;
                    donViPhanMem.AppId = phanMem.Id;
                    unitOfWork.Insert(donViPhanMem);
                }
                unitOfWork.Complete();

                // Cached department lists and trees are dropped only after Complete, so they are
                // rebuilt from the written data.
                SecurityCache.Clear("PhongBanKey");
                SecurityCache.Clear("PhongBanDicKey");
                SecurityCache.Clear("PhongBanTreeKey");
                SecurityCache.Clear("PhongBanTreeKey1");
                SecurityCache.Clear("DonViPhongBanTreeKey");
                SecurityCache.Clear("PhongBanTreeKey2");
                SecurityCache.Clear("PhongBanTreeCapTiepNhanKey");
                SecurityCache.Clear("CapTiepNhanKey");
                SecurityCache.Clear("PhongBanTreeRendered_V1");
                return Id.Value;
            }
        }
        public override void Update()
        {
            using (var unitOfWork = new NDUnitOfWork())
            {
                // Links are replaced wholesale: each current link is deleted and one is inserted
                // per DanhSachPhanMem entry, so an empty list leaves the department with no
                // software.
                foreach (var donViPhanMem in DonViPhanMems)
                    unitOfWork.Delete(donViPhanMem);

                foreach (var phanMem in DanhSachPhanMem)
                {
                    var donViPhanMem = new DonViPhanMem();
                    donViPhanMem.DonViId = Id;
                    donViPhanMem.AppId = phanMem.Id;
                    unitOfWork.Insert(donViPhanMem);
                }

                unitOfWork.Update(this);
                unitOfWork.Complete();

                SecurityCache.Clear("PhongBanKey");
                SecurityCache.Clear("PhongBanDicKey");
                SecurityCache.Clear("PhongBanTreeKey");
                SecurityCache.Clear("PhongBanTreeKey1");
                SecurityCache.Clear("DonViPhongBanTreeKey");
                SecurityCache.Clear("PhongBanTreeCapTiepNhanKey");
                SecurityCache.Clear("CapTiepNhanKey");
                SecurityCache.Clear("PhongBanTreeRendered_V1");
                SecurityCache.Clear("PhongBanTreeKey2");

            }
        }
        public override void Delete()
        {
            using (var unitOfWork = new NDUnitOfWork())
            {
                // Users are found by joining on NhanVien.PhongBanId, so they have to be deleted
                // while those NhanVien rows still exist; after the next statement this would
                // delete no users.
                KhachHangContext.Execute(@"delete nd from NguoiDung nd inner join NhanVien nv ON nd.Id=nv.NguoiDungId Where nv.PhongBanId =@0", Id);
                KhachHangContext.Execute(@"Delete  from NhanVien where PhongBanId=@0", Id);
                KhachHangContext.Execute(@"Delete  from NhanVienChucVu where PhongBanId=@0", Id);
                KhachHangContext.Execute(@"Delete  from DonViPhanMem where DonViId=@0", Id);
                // The department row goes last, after every row that refers to it.
                unitOfWork.Delete(this);
                unitOfWork.Complete();
                SecurityCache.Clear("PhongBanKey");
                SecurityCache.Clear("PhongBanDicKey");
                SecurityCache.Clear("PhongBanTreeKey");
                SecurityCache.Clear("PhongBanTreeKey1");
                SecurityCache.Clear("DonViPhongBanTreeKey");
                SecurityCache.Clear("PhongBanTreeCapTiepNhanKey");
                SecurityCache.Clear("CapTiepNhanKey");
                SecurityCache.Clear("PhongBanTreeKey2");
                SecurityCache.Clear("PhongBanTreeRendered_V1");
            }
        }

        /// <summary>
        /// Returns at most 10 departments whose name matches keyword through SQL Server FREETEXT,
        /// each paired with its DonViHanhChinh; an empty keyword returns an empty list without a
        /// query.
        /// </summary>
        public static IEnumerable<DropdownPhongBanSelect> LayDanhSachPhongBanNhan(string keyword = "", int? dvId = null)
        {
            var result = new List<DropdownPhongBanSelect>();


            if (!string.IsNullOrEmpty(keyword))
            {
                var sql = @"select top 10 pb.Id,pb.Ten, dv.Id dvId, dv.Ten TenDonVi from PhongBan pb
                                join DonViHanhChinh dv on dv.Id = pb.ThuocDonViId";

                var where = @"FREETEXT (pb.Ten, @keyword)"
                    + (dvId.HasValue ? " AND dv.Id =" + dvId.Value : "");
                var dtPhongBanNguoiNhan = KhachHangContext.Query(sql + " Where " + where, "@keyword", keyword);

                foreach (var item in dtPhongBanNguoiNhan)
                {
                    // dvId and TenDonVi are the column aliases from the select above.
                    result.Add(new DropdownPhongBanSelect
                    {
                        Id = item.Id,
                        Ten = item.Ten,
                        DonViId = item.dvId,
                        TenDonVi = item.TenDonVi
                    });
                }

            }


            return result;
        }

        public PhongBan(bool defaults) : base(defaults) { }

        public int? Id { get; set; }
        public string Ten { get; set; }
        public string MaPhongBan { get; set; }
        public int? ThuTu { get; set; }
        public string DiaChi { get; set; }
        public string SoDT { get; set; }
        public string Email { get; set; }
        public string Photo { get; set; }
        public int? PhongBanParentId { get; set; }
        public int? PhongBanTheoNhomParentId { get; set; }
        public string Loai { get; set; }
        public int? ThuocDonViId { get; set; }
        public int? CapTiepNhan { get; set; }
        public string SoDTCanBo { get; set; }
        public string SoDTDDCoQuan { get; set; }
        public string EmailCanBo { get; set; }
        public string EmailNguoiDungDauCQ { get; set; }
        public string EmailCCHC1 { get; set; }
        public string EmailCCHC2 { get; set; }
        public string TenDonViSMS { get; set; }
        public string MaBuuDien { get; set; }
        public bool? IsNhanHSLienThong { get; set; }
        public Guid? HRMOid { get; set; }
        public Guid? HRMChaOid { get; set; }
        public DateTime? CreatedOn { get; set; }
    }
    public class DropdownPhongBanSelect
    {
        /// <summary>
        /// For callers that already hold the values; LayDanhSachPhongBanNhan uses the parameterless
        /// constructor with initializers.
        /// </summary>
        public DropdownPhongBanSelect(int id, int dvId, string ten, string tendonvi)
        {
            Id = id;
            DonViId = dvId;
            Ten = ten;
            TenDonVi = tendonvi;
        }
        public DropdownPhongBanSelect()
        {

        }
        public int Id { get; set; }
        public int DonViId { get; set; }
        public string Ten { get; set; }

        public string TenDonVi { get; set; }

    }
}
