/*
 * Exercises the user entity against the database set up by DbTest. It covers saving and loading a
 * user with its role groups, work groups and staff rows, and the history rows written on each
 * change. It also covers password hashing, reset and change, and the static searches for
 * recipients, customers and contacts. WithLists creates one role group, one work group and one
 * unit, stores them in the fields and attaches them to the user, so tests call it before Insert
 * and then compare the saved rows with those fields. The literal ids asserted below rely on each
 * test starting with empty tables, so ids begin at 1.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace QUADARIO.KhachHang.Tests
{
    public class NguoiDungTests : DbTest
    {
        /// <summary>
        /// Expected stored password after a reset without a new password, and for users built with
        /// the five-argument constructor; the change test below accepts 123456 as the old password
        /// against it.
        /// </summary>
        const string Md5Of123456 = "e10adc3949ba59abbe56e057f20f883e";

        /// <summary>
        /// Set by WithLists and only meaningful after it has run in the same test; tests compare
        /// saved ids against them.
        /// </summary>
        PhongBan donVi;
        NhomQuyen nhomQuyen;
        NhomLamViec nhom;

        /// <summary>
        /// Gives the user a new role group, work group and staff row in a new unit.
        /// </summary>
        NguoiDung WithLists(NguoiDung nguoiDung)
        {
            // A unit of type donvi with no parent; its id goes into the staff row below.
            donVi = AddPhongBan("Sở Nội vụ", "donvi", null);
            nhomQuyen = new NhomQuyen { Ten = "Quản trị" };
            // Each group is inserted first so it has an Id before the user's junction rows are
            // written from the list.
            nhomQuyen.Insert();
            nhom = new NhomLamViec { Ten = "Nhóm 1" };
            nhom.Insert();
            nguoiDung.DanhSachNhomQuyenCuaNguoiDung = new List<NhomQuyen> { nhomQuyen };
            nguoiDung.DanhSachNhomLamViecCuaNguoiDung = new List<NhomLamViec> { nhom };
            // Only the department is set; the staff row receives the user's id when the user is
            // saved, as the NguoiDungId lookups in the tests show.
            nguoiDung.DanhSachThongTinNhanVienCuaNguoiDung = new List<NhanVien> { new NhanVien { PhongBanId = donVi.Id } };
            return nguoiDung;
        }

        static List<LichSuNguoiDung> LichSu(int? nguoiDungId)
        {
            // The third argument is a row limit, as the repository test shows with All returning
            // two rows for 2; 0 here returns every history row, which the three-row check in the
            // update test needs.
            return new LichSuNguoiDungs().All("NguoiDungId = @0", "Id", 0, nguoiDungId).ToList();
        }

        [Fact]
        public void Insert_StoresTheUserItsListsAndOneHistoryRow()
        {
            // Insert still succeeds although UpdatePasss is set with an old password of x, so no
            // old-password check runs on insert; PhongBanId 9 on the user does not reach the staff
            // row, which keeps the unit's id.
            var nguoiDung = WithLists(new NguoiDung
            {
                Email = "kh@example.vn", MatKhau = "bimat", Loai = "khachhang", UpdatePasss = true, MatKhauCu = "x", TenPhongBan = "y", PhongBanId = 9
            });

            var id = nguoiDung.Insert();

            var row = KhachHangContext.GetDataRow("SELECT * FROM NguoiDung WHERE Id = @0", id);
            // The stored value is a fixed 32-character hex digest, not the plain text given in
            // MatKhau.
            Assert.Equal("16c3c3e271eecdec6c296030209c6c0b", row["MatKhau"]);
            // With Loai khachhang a registration date is filled; the constructor-built user in the
            // next test gets none.
            Assert.NotEqual(System.DBNull.Value, row["NgayDangKy"]);
            Assert.Equal(nhomQuyen.Id, KhachHangContext.NguoiDungThuocNhomQuyens.Single("NguoiDungId = @0", id).NhomQuyenId);
            Assert.Equal(nhom.Id, KhachHangContext.NguoiDungThamGiaNhoms.Single("NguoiDungId = @0", id).NhomLamViecId);
            Assert.Equal(donVi.Id, KhachHangContext.NhanViens.Single("NguoiDungId = @0", id).PhongBanId);
            // Only one history row: the role, group and staff rows saved with the user add none of
            // their own.
            Assert.Equal("Thêm", LichSu(id).Single().ThucHien);
        }

        [Fact]
        public void Insert_WithTheConstructor_HashesItsDefaultPasswordOnce_AndGivesNoNgayDangKyOutsideKhachHang()
        {
            // The email doubles as the login name, and a default password is set by the
            // constructor.
            var id = new NguoiDung("an@example.vn", "An", "Nguyễn", "09", "TS").Insert();

            var nguoiDung = KhachHangContext.NguoiDungs.Single(id);
            // Equal to the hash of the default password taken once, so the constructor's value is
            // hashed on Insert and not again.
            Assert.Equal(Md5Of123456, nguoiDung.MatKhau);
            Assert.Equal("an@example.vn", nguoiDung.TenDangNhap);
            Assert.Null(nguoiDung.NgayDangKy);
        }

        [Fact]
        public void LichSu_GetsItsOwnId_ThoughItCopiesTheUsers()
        {
            // Trace: this insert writes user 1 and history row 1, the Update writes history row 2,
            // and the next insert writes user 2 with history row 3.
            var first = AddNguoiDung("a@example.vn", "Lê", "A", null);
            first.Update();
            var second = AddNguoiDung("b@example.vn", "Lê", "B", null);

            var lichSu = LichSu(second.Id).Single();
            // History id 3 differs from user id 2, so history rows take their own identity instead
            // of the id copied from the user.
            Assert.Equal(3, lichSu.Id);
            Assert.Equal(2, second.Id);
        }

        [Fact]
        public void Single_FillsTheFiveLists()
        {
            // WithLists adds one role group, one work group and one staff row, which is why each
            // list below holds a single item.
            var id = WithLists(new NguoiDung("an@example.vn", "An", "Nguyễn", "09", "TS")).Insert();

            var loaded = KhachHangContext.NguoiDungs.Single(id);

            Assert.Equal("Quản trị", loaded.DanhSachNhomQuyenCuaNguoiDung.Single().Ten);
            // The junction lists come back alongside the group lists and point at the same ids.
            Assert.Equal(nhomQuyen.Id, loaded.DanhSachNguoiDungThuocNhomQuyenCuaNguoiDung.Single().NhomQuyenId);
            Assert.Equal("Nhóm 1", loaded.DanhSachNhomLamViecCuaNguoiDung.Single().Ten);
            Assert.Equal(nhom.Id, loaded.DanhSachNguoiThamGiaNhomCuaNguoiDung.Single().NhomLamViecId);
            Assert.Equal(donVi.Id, loaded.DanhSachThongTinNhanVienCuaNguoiDung.Single().PhongBanId);
        }

        [Fact]
        public void Single_OfAUserWithNoMemberships_GivesEmptyLists_AndOfNoUserNull()
        {
            var id = AddNguoiDung("an@example.vn", "Nguyễn", "An", null).Id;

            var loaded = KhachHangContext.NguoiDungs.Single(id);

            // Missing memberships give empty lists rather than null, so callers can enumerate them
            // directly.
            Assert.Empty(loaded.DanhSachNhomQuyenCuaNguoiDung);
            Assert.Empty(loaded.DanhSachNhomLamViecCuaNguoiDung);
            Assert.Empty(loaded.DanhSachThongTinNhanVienCuaNguoiDung);
            // id + 1 was never inserted; Single returns null instead of throwing.
            Assert.Null(KhachHangContext.NguoiDungs.Single(id + 1));
        }

        [Fact]
        public void Update_ReplacesMembershipsAndStaffRows_AndWritesHistory()
        {
            var donVi = AddPhongBan("Sở Nội vụ", "donvi", null);
            var phong = AddPhongBan("Phòng Tổ chức", "phongban", donVi.Id);
            var cu = new NhomQuyen { Ten = "Cũ" };
            cu.Insert();
            var moi = new NhomQuyen { Ten = "Mới" };
            moi.Insert();
            var nhom = new NhomLamViec { Ten = "Nhóm 1" };
            nhom.Insert();
            // The Update below saves the first role group and the work group for this user.
            var nguoiDung = AddNguoiDung("an@example.vn", "Nguyễn", "An", donVi.Id, donVi.Id);
            nguoiDung.DanhSachNhomQuyenCuaNguoiDung = new List<NhomQuyen> { cu };
            nguoiDung.DanhSachNhomLamViecCuaNguoiDung = new List<NhomLamViec> { nhom };
            nguoiDung.Update();

            var loaded = KhachHangContext.NguoiDungs.Single(nguoiDung.Id);
            loaded.Ten = "Bình";
            // The reloaded copy gets a new name, the other role group, no work groups and a staff
            // row in the department.
            loaded.DanhSachNhomQuyenCuaNguoiDung = new List<NhomQuyen> { moi };
            // An empty work-group list removes the membership, unlike an empty staff list, which
            // keeps the staff rows.
            loaded.DanhSachNhomLamViecCuaNguoiDung = new List<NhomLamViec>();
            loaded.DanhSachThongTinNhanVienCuaNguoiDung = new List<NhanVien> { new NhanVien { PhongBanId = phong.Id } };
            loaded.Update();

            var after = KhachHangContext.NguoiDungs.Single(nguoiDung.Id);
            Assert.Equal("Bình", after.Ten);
            Assert.Equal("Mới", after.DanhSachNhomQuyenCuaNguoiDung.Single().Ten);
            Assert.Empty(after.DanhSachNhomLamViecCuaNguoiDung);
            var nhanVien = after.DanhSachThongTinNhanVienCuaNguoiDung.Single();
            Assert.Equal(phong.Id, nhanVien.PhongBanId);
            // Only the department was given, yet ThuocDonViId comes back as its parent unit.
            Assert.Equal(donVi.Id, nhanVien.ThuocDonViId);
            // One staff row in the whole table: Update replaced the earlier row instead of adding
            // to it.
            Assert.Equal(1, KhachHangContext.NhanViens.Count());
            // Thêm from the insert, then one Sửa for each of the two Updates.
            Assert.Equal(new[] { "Thêm", "Sửa", "Sửa" }, LichSu(nguoiDung.Id).Select(l => l.ThucHien));

            // An empty staff list keeps the staff rows.
            after.DanhSachThongTinNhanVienCuaNguoiDung = new List<NhanVien>();
            after.Update();
            Assert.Equal(phong.Id, KhachHangContext.NhanViens.Single("NguoiDungId = @0", nguoiDung.Id).PhongBanId);
        }

        [Fact]
        public void Update_ResetsOrChangesThePassword()
        {
            var id = AddNguoiDung("an@example.vn", "Nguyễn", "An", null).Id;
            var nguoiDung = KhachHangContext.NguoiDungs.Single(id);

            // ResetPassword with MatKhauMoi stores the hash of the new value.
            nguoiDung.ResetPassword = true;
            nguoiDung.MatKhauMoi = "moi1";
            nguoiDung.Update();
            Assert.Equal("49983440a7ec93da8ea9097290309fe6", KhachHangContext.NguoiDungs.Single(id).MatKhau);

            // A fresh copy each step keeps MatKhauMoi and the flags from carrying over; reset
            // without MatKhauMoi then falls back to the default password.
            nguoiDung = KhachHangContext.NguoiDungs.Single(id);
            nguoiDung.ResetPassword = true;
            nguoiDung.Update();
            Assert.Equal(Md5Of123456, KhachHangContext.NguoiDungs.Single(id).MatKhau);

            nguoiDung = KhachHangContext.NguoiDungs.Single(id);
            nguoiDung.UpdatePasss = true;
            nguoiDung.MatKhauCu = "sai";
            nguoiDung.MatKhauMoi = "moi2";
            // A wrong old password raises BusinessLayerException with ErrorCode MatKhauCu and
            // leaves the stored password unchanged.
            Assert.Equal("MatKhauCu", Assert.Throws<BusinessLayerException>(() => nguoiDung.Update()).ErrorCode);
            Assert.Equal(Md5Of123456, KhachHangContext.NguoiDungs.Single(id).MatKhau);

            // Same object, now with the old password that matches the stored default, so the
            // change to moi2 goes through.
            nguoiDung.MatKhauCu = "123456";
            nguoiDung.Update();
            Assert.Equal("3553ce119e1dc119fa0096217043437a", KhachHangContext.NguoiDungs.Single(id).MatKhau);
        }

        [Fact]
        public void Delete_RemovesTheRowAndWritesHistory()
        {
            var nguoiDung = AddNguoiDung("an@example.vn", "Nguyễn", "An", null);

            nguoiDung.Delete();

            // The user row is gone, yet its history rows remain readable and end with Xóa.
            Assert.Null(KhachHangContext.NguoiDungs.Single(nguoiDung.Id));
            Assert.Equal(new[] { "Thêm", "Xóa" }, LichSu(nguoiDung.Id).Select(l => l.ThucHien));
        }

        [Fact]
        public void LayDanhSachNguoiNhan_FindsUsersByFullText_FilteredByDepartmentAndUnit()
        {
            var donVi = AddPhongBan("Sở Nội vụ", "donvi", null);
            var phong = AddPhongBan("Phòng Tổ chức", "phongban", donVi.Id);
            // The displayed name is family name followed by given name, so a two-word phrase can
            // span both parts.
            AddNguoiDung("an@example.vn", "Nguyễn Văn", "An", donVi.Id, phong.Id);
            AddNguoiDung("binh@example.vn", "Trần", "Bình", donVi.Id, phong.Id);

            // Arguments are a leading empty string, the keyword, the type, then optional
            // department and unit filters; type nd searches users.
            var found = NguoiDung.LayDanhSachNguoiNhan("", "Văn An", "nd").Single();

            Assert.Equal("nguoidung", found.Loai);
            Assert.Equal("Nguyễn Văn An", found.Ten);
            Assert.Equal("an@example.vn", found.Email);
            Assert.Equal("Phòng Tổ chức", found.TenPB);
            Assert.Equal("Sở Nội vụ", found.TenDonVi);
            Assert.Single(NguoiDung.LayDanhSachNguoiNhan("", "Văn An", "nd", phong.Id, donVi.Id));
            // The unit's id in the department slot matches nothing, since the user's department is
            // the room below it.
            Assert.Empty(NguoiDung.LayDanhSachNguoiNhan("", "Văn An", "nd", donVi.Id));
            // Reversed words find nothing, so the keyword is matched as a phrase, not as separate
            // words.
            Assert.Empty(NguoiDung.LayDanhSachNguoiNhan("", "An Văn", "nd"));
            // An empty keyword returns no rows rather than every user.
            Assert.Empty(NguoiDung.LayDanhSachNguoiNhan("", "", "nd"));
        }

        [Fact]
        public void LayDanhSachNguoiNhan_EachTypeSearchesItsOwnRows()
        {
            // A root row with no type, then a unit under it, a department flagged
            // IsNhanHSLienThong, and a group of type nhom under the unit.
            var root = AddPhongBan("Root", null, null);
            var donVi = AddPhongBan("Sở Tổ chức", "donvi", root.Id);
            var phong = AddPhongBan("Phòng Tổ chức", "phongban", donVi.Id);
            phong.IsNhanHSLienThong = true;
            phong.Update();
            var nhom = AddPhongBan("Nhóm Tổ chức", "nhom", donVi.Id);
            AddNguoiDung("an@example.vn", "Nguyễn Văn", "An", donVi.Id, phong.Id);

            string[] Ten(string type, string keyword, int? dvId = null)
            {
                // Users carry Ten, departments TenPB and units TenDonVi, so the first non-null one
                // names each row; sorting removes any dependence on result order.
                return NguoiDung.LayDanhSachNguoiNhan("", keyword, type, null, dvId).Select(d => d.Ten ?? d.TenPB ?? d.TenDonVi).OrderBy(t => t).ToArray();
            }

            var pb = NguoiDung.LayDanhSachNguoiNhan("", "Tổ chức", "pb").OrderBy(d => d.TenPB).ToList();
            // Type pb returns rows of all three kinds, each with its own Loai.
            Assert.Equal(new[] { "Nhóm Tổ chức", "Phòng Tổ chức", "Sở Tổ chức" }, pb.Select(d => d.TenPB));
            Assert.Equal(new[] { "nhom", "phongban", "donvi" }, pb.Select(d => d.Loai));
            // With the unit as filter, pb returns only its children, not the unit itself.
            Assert.Equal(new[] { "Nhóm Tổ chức", "Phòng Tổ chức" }, Ten("pb", "Tổ chức", donVi.Id));
            // When the keyword matches nothing under the unit filter, the unit alone is returned
            // with its own id.
            var unit = NguoiDung.LayDanhSachNguoiNhan("", "Không có", "pb", null, donVi.Id).Single();
            Assert.Equal(donVi.Id, unit.PhongBanId);
            Assert.Equal("donvi", unit.Loai);
            // dvpblt gives units plus departments flagged IsNhanHSLienThong, so the unflagged
            // group is left out.
            Assert.Equal(new[] { "Phòng Tổ chức", "Sở Tổ chức" }, Ten("dvpblt", "Tổ chức"));
            Assert.Equal(new[] { "Sở Tổ chức" }, Ten("dv", "Tổ chức"));
            // With the department's id as unit filter no unit qualifies.
            Assert.Empty(Ten("dv", "Tổ chức", phong.Id));
            Assert.Equal(new[] { "Phòng Tổ chức", "Sở Tổ chức" }, Ten("dvpb", "Tổ chức"));
            Assert.Equal(new[] { "Nhóm Tổ chức" }, Ten("dvpbNhom", "Tổ chức"));
            Assert.Equal(new[] { "Nguyễn Văn An" }, Ten("ndpbdv", "Văn An"));
            // An unrecognised type returns all three kinds.
            Assert.Equal(new[] { "Nhóm Tổ chức", "Phòng Tổ chức", "Sở Tổ chức" }, Ten("khac", "Tổ chức"));

            // Eleven more matching departments push the matches past 10, yet only 10 come back, so
            // this search is capped at 10.
            for (var i = 0; i < 11; i++)
                AddPhongBan("Tổ chức " + i, "phongban", donVi.Id);
            Assert.Equal(10, NguoiDung.LayDanhSachNguoiNhan("", "Tổ chức", "ndpbdv").Count());
        }

        [Fact]
        public void LayDanhSachKhachHang_FindsCustomersByIdCardTaxCodeOrName()
        {
            // A khachhang individual, a vanglai organisation, and a row with no Loai that shares
            // the ID card number and contains An in its name.
            new NguoiDung { Email = "cn@example.vn", MatKhau = "x", Loai = "khachhang", Ten = "Nguyễn Văn An", SoCMND = "012345678", IsToChuc = false }.Insert();
            new NguoiDung { Email = "tc@example.vn", MatKhau = "x", Loai = "vanglai", Ten = "Công ty An Phát", MaSoThue = "0101", IsToChuc = true }.Insert();
            new NguoiDung { Email = "nb@example.vn", MatKhau = "x", Ten = "Nội bộ An", SoCMND = "012345678" }.Insert();

            string[] Email(string keyword, string type)
            {
                return NguoiDung.LayDanhSachKhachHang(keyword, type).Select(k => k.Email).OrderBy(e => e).ToArray();
            }

            // Single passes although the Loai-less row shares this number, so that row is not
            // among the customers searched.
            var khachHang = NguoiDung.LayDanhSachKhachHang("012345678", "cn").Single();
            Assert.Equal("Nguyễn Văn An", khachHang.Ten);
            Assert.Equal("012345678", khachHang.SoCMND);
            // A fragment of the ID card number is enough to match.
            Assert.Equal(new[] { "cn@example.vn" }, Email("2345", "cn"));
            Assert.Equal(new[] { "tc@example.vn" }, Email("0101", "tc"));
            // cnht and tcht search names among individuals and organisations respectively; an
            // empty type searches both.
            Assert.Equal(new[] { "cn@example.vn" }, Email("An", "cnht"));
            Assert.Equal(new[] { "tc@example.vn" }, Email("An", "tcht"));
            Assert.Equal(new[] { "cn@example.vn", "tc@example.vn" }, Email("An", ""));
            // An empty keyword returns nothing.
            Assert.Empty(Email("", "cn"));
        }

        [Fact]
        public void LayDanhSachNguoiDungPhongBanNhomLamViec_ListsOtherUsersThenDepartmentsThenGroups()
        {
            AddPhongBan("Root", null, null);
            var donVi = AddPhongBan("Sở Nội vụ", "donvi", null);
            // Only the unit gets an email; the department and group show chuaco in its place.
            donVi.Email = "so@example.vn";
            donVi.Update();
            AddPhongBan("Phòng Tổ chức", "phongban", donVi.Id);
            new NhomLamViec { Ten = "Nhóm 1" }.Insert();
            AddNguoiDung("an@example.vn", "Nguyễn", "An", null);
            AddNguoiDung("binh@example.vn", "Trần", "Bình", null);

            // The sender's own email is left out, and the two flags add departments and work
            // groups after the users; Root is not listed.
            var list = NguoiDung.LayDanhSachNguoiDungPhongBanNhomLamViec("an@example.vn", true, true)
                .Select(n => n.TenLoai + ":" + n.Ten + ":" + n.Email).ToList();

            Assert.Equal(new[]
            {
                "NGƯỜI DÙNG:Trần Bình:binh@example.vn",
                "PHÒNG BAN:Sở Nội vụ:so@example.vn",
                "PHÒNG BAN:Phòng Tổ chức:chuaco",
                "NHÓM LÀM VIỆC:Nhóm 1:chuaco"
            }, list);
            // With both flags false only the other user remains; the count of 3 below is the two
            // departments plus the group, with no user.
            Assert.Single(NguoiDung.LayDanhSachNguoiDungPhongBanNhomLamViec("an@example.vn", false, false));
            // With no sender the empty email is bound as NULL, which no Email equals.
            Assert.Equal(3, NguoiDung.LayDanhSachNguoiDungPhongBanNhomLamViec(null, true, true).Count());
        }

        [Fact]
        public void ConvertToUnSign3_DropsTheDiacritics()
        {
            // Đ becomes D, and marked vowels lose their marks.
            Assert.Equal("Nguyen Duc Thang", NguoiDung.convertToUnSign3("Nguyễn Đức Thắng"));
            Assert.Equal("dong", NguoiDung.convertToUnSign3("đồng"));
        }
    }
}
