/*
 * Tests the department entity: saving it with its linked apps and deleting it along with its
 * users, staff and position rows. It also tests hiding the root row from unfiltered reads, and the
 * lookups of departments by user and by words of the name. AddApp inserts a PhanMem of type app
 * for the link tests.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace QUADARIO.KhachHang.Tests
{
    public class PhongBanTests : DbTest
    {
        static PhanMem AddApp(string ten)
        {
            var phanMem = new PhanMem { Ten = ten, Loai = "app" };
            phanMem.Insert();
            return phanMem;
        }

        [Fact]
        public void InsertUpdateDelete_KeepTheUnitsAppsAndPeople()
        {
            var motCua = AddApp("Một cửa");
            var vanBan = AddApp("Văn bản");
            // DanhSachPhanMem is saved as DonViPhanMems rows holding each app's id.
            var donVi = new PhongBan { Ten = "Sở Nội vụ", Loai = "donvi", DanhSachPhanMem = new List<PhanMem> { motCua } };
            var id = donVi.Insert();

            var loaded = KhachHangContext.PhongBans.Single(id);
            Assert.Equal("Sở Nội vụ", loaded.Ten);
            Assert.Equal(motCua.Id, loaded.DonViPhanMems.Single().AppId);

            loaded.Ten = "Sở Tư pháp";
            // Update replaces the app link rather than adding a second one.
            loaded.DanhSachPhanMem = new List<PhanMem> { vanBan };
            loaded.Update();
            loaded = KhachHangContext.PhongBans.Single(id);
            Assert.Equal("Sở Tư pháp", loaded.Ten);
            Assert.Equal(vanBan.Id, loaded.DonViPhanMems.Single().AppId);

            var nguoiDung = AddNguoiDung("an@example.vn", "Nguyễn", "An", id, id);
            var khac = AddNguoiDung("binh@example.vn", "Trần", "Bình", null);
            // A position row is inserted with raw SQL so the delete can be seen clearing it.
            KhachHangContext.Execute("INSERT INTO NhanVienChucVu (PhongBanId) VALUES (@0)", id);
            // Delete removes the user tied to this unit, its staff rows, its position rows and
            // every app link, while the user with no unit stays.
            loaded.Delete();

            Assert.Null(KhachHangContext.PhongBans.Single(id));
            Assert.Null(KhachHangContext.NguoiDungs.Single(nguoiDung.Id));
            Assert.NotNull(KhachHangContext.NguoiDungs.Single(khac.Id));
            Assert.Equal(0, KhachHangContext.NhanViens.Count("PhongBanId = @0", id));
            Assert.Equal(0, KhachHangContext.Scalar("SELECT COUNT(*) FROM NhanVienChucVu"));
            Assert.Equal(0, KhachHangContext.DonViPhanMems.Count());
        }

        [Fact]
        public void AllAndPaged_HideRoot()
        {
            // Root is inserted first and so has id 1, which the loop uses as parent.
            AddPhongBan("Root", null, null);
            for (var i = 1; i <= 4; i++)
                AddPhongBan("Phòng " + i, "phongban", 1, i);

            // All without a filter leaves out the root.
            Assert.Equal(new[] { "Phòng 1", "Phòng 2", "Phòng 3", "Phòng 4" }, KhachHangContext.PhongBans.All(orderBy: "Ten").Select(p => p.Ten));
            // With an explicit filter the root, id 1, is counted, giving 2.
            Assert.Equal(2, KhachHangContext.PhongBans.All("Id IN (1,2)").Count());
            int total;
            // Pages are zero-based, and total counts the four departments without the root.
            Assert.Equal(new[] { "Phòng 1", "Phòng 2" }, KhachHangContext.PhongBans.Paged(out total, page: 0, pageSize: 2).Select(p => p.Ten));
            Assert.Equal(4, total);
            Assert.Equal(new[] { "Phòng 3", "Phòng 4" }, KhachHangContext.PhongBans.Paged(out total, null, null, 1, 2).Select(p => p.Ten));
        }

        [Fact]
        public void LayDanhSachPhongBan_OfAUser_AreTheDepartmentsOfItsStaffRows()
        {
            var donVi = AddPhongBan("Sở Nội vụ", "donvi", null);
            var phong = AddPhongBan("Phòng Tổ chức", "phongban", donVi.Id);
            AddPhongBan("Phòng Khác", "phongban", donVi.Id);
            var nguoiDung = AddNguoiDung("an@example.vn", "Nguyễn", "An", donVi.Id, donVi.Id, phong.Id);
            var khongPhong = AddNguoiDung("binh@example.vn", "Trần", "Bình", null);
            var expected = new[] { "Phòng Tổ chức", "Sở Nội vụ" };

            // Three lookups agree: the static one, the repository one and the cache keyed by
            // email.
            Assert.Equal(expected, PhongBan.LayDanhSachPhongBanNguoiDung(nguoiDung.Id).Select(p => p.Ten).OrderBy(t => t));
            Assert.Equal(expected, KhachHangContext.PhongBans.LayDanhSachPhongBanTheoNguoiDung(nguoiDung.Id).Select(p => p.Ten).OrderBy(t => t));
            Assert.Equal(expected, SecurityCache.LayDanhSachPhongBanTheoNguoiDung["an@example.vn"].Select(p => p.Ten).OrderBy(t => t));
            // A user with no staff rows has no departments.
            Assert.Empty(PhongBan.LayDanhSachPhongBanNguoiDung(khongPhong.Id));
        }

        [Fact]
        public void LayDanhSachPhongBanNhan_MatchesAnyWordOfTheName_WithItsArea()
        {
            var tinh = new DonViHanhChinh { Ten = "Tỉnh A" };
            tinh.Insert();
            var khac = new DonViHanhChinh { Ten = "Tỉnh B" };
            khac.Insert();
            new PhongBan { Ten = "Phòng Tài chính", ThuocDonViId = tinh.Id }.Insert();
            new PhongBan { Ten = "Phòng Tư pháp", ThuocDonViId = khac.Id }.Insert();

            // Only tài matches and sản matches nothing, yet the department is found: any word of
            // the keyword suffices, regardless of case.
            var found = PhongBan.LayDanhSachPhongBanNhan("tài sản").Single();

            Assert.Equal("Phòng Tài chính", found.Ten);
            // DonViId and TenDonVi come from the department's administrative area.
            Assert.Equal(tinh.Id, found.DonViId);
            Assert.Equal("Tỉnh A", found.TenDonVi);
            Assert.Equal(2, PhongBan.LayDanhSachPhongBanNhan("phòng").Count());
            // The second argument limits results to that area.
            Assert.Equal("Phòng Tư pháp", PhongBan.LayDanhSachPhongBanNhan("phòng", khac.Id).Single().Ten);
            // An empty keyword returns nothing.
            Assert.Empty(PhongBan.LayDanhSachPhongBanNhan(""));
        }
    }
}
