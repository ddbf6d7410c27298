/*
 * Runs the DonViHanhChinh, ChucVu, NhomLamViec, NhomQuyen, PhanMem and NhanVien entities through
 * Insert, Update and Delete. Each test checks both the rows they leave and that SecurityCache's
 * lists and trees show each change without a Clear. Several asserts compare whole lists, so they
 * also fix the order each list is sorted in.
 */
using System.Linq;
using Xunit;

namespace QUADARIO.KhachHang.Tests
{
    public class DanhMucTests : DbTest
    {
        [Fact]
        public void DonViHanhChinhTree_MakesItsRoot_AndRendersItsNodes()
        {
            // Reading the tree with no rows creates its root row, named Root, so one row exists
            // afterwards.
            var root = SecurityCache.DonViHanhChinhTree.Data;
            Assert.Equal("Root", root.Ten);
            Assert.Equal(1, KhachHangContext.DonViHanhChinhs.Count());
            var tinh = new DonViHanhChinh { Ten = "Tỉnh A", ChaId = root.Id, ThuTu = 2 };
            tinh.Insert();
            new DonViHanhChinh { Ten = "Huyện B", ChaId = tinh.Id, ThuTu = 1 }.Insert();
            new DonViHanhChinh { Ten = "Tỉnh C", ChaId = root.Id, ThuTu = 3 }.Insert();

            Assert.Equal("Root(Tỉnh A(Huyện B),Tỉnh C)", Shape(SecurityCache.DonViHanhChinhTree, d => d.Ten));
            // The number before each name is its ThuTu: Tỉnh A, first under Root, shows 2., and
            // childless Tỉnh C, second, shows 3. as a plain li class='file'.
            Assert.StartsWith("<li><label for= 'subfolder" + tinh.Id + "'>2.<span ng-non-bindable>", SecurityCache.DonViHanhChinhTreeRendered(tinh.Id));
            var rendered = SecurityCache.DanhSachDonViHanhChinhTreeRenderByParent(root.Id);
            Assert.StartsWith("<li><label for= 'subfolder" + tinh.Id + "'>2.", rendered);
            Assert.Contains("<li class='file'><label>3.", rendered);
            // This list matches ThuTu order: Root, then Huyện B (1), Tỉnh A (2) and Tỉnh C (3),
            // which is neither Id nor name order.
            Assert.Equal(new[] { "Root", "Huyện B", "Tỉnh A", "Tỉnh C" }, SecurityCache.DonViHanhChinhs.Select(d => d.Ten));
            // A row with no ChaId leaves the tree's shape as it was.
            new DonViHanhChinh { Ten = "Xã D" }.Insert();
            Assert.Equal("Root(Tỉnh A(Huyện B),Tỉnh C)", Shape(SecurityCache.DonViHanhChinhTree, d => d.Ten));
        }

        [Fact]
        public void DonViHanhChinh_Delete_MovesTheChildrenToTheParent()
        {
            var a = new DonViHanhChinh { Ten = "A" };
            a.Insert();
            var b = new DonViHanhChinh { Ten = "B", ChaId = a.Id };
            b.Insert();
            var c = new DonViHanhChinh { Ten = "C", ChaId = b.Id };
            c.Insert();
            b.Ten = "B2";
            b.Update();
            Assert.Equal("B2", KhachHangContext.DonViHanhChinhs.Single(a.Id).DanhSachDonViHanhChinh.Single().Ten);

            // Deleting B moves its child C up to A, B's parent, rather than deleting C or leaving
            // it pointing at the missing row.
            b.Delete();

            Assert.Null(KhachHangContext.DonViHanhChinhs.Single(b.Id));
            Assert.Equal(a.Id, KhachHangContext.DonViHanhChinhs.Single(c.Id).ChaId);
            Assert.Equal("C", KhachHangContext.DonViHanhChinhs.Single(a.Id).DanhSachDonViHanhChinh.Single().Ten);
        }

        [Fact]
        public void ChucVu_OfAUser_ComeThroughItsStaffRows_AndTheCacheFollowsChanges()
        {
            var chucVu = new ChucVu { Ten = "Trưởng phòng" };
            chucVu.Insert();
            new ChucVu { Ten = "Phó phòng" }.Insert();
            // AddNguoiDung with no departments makes no staff row, so the one below is the user's
            // only link to a ChucVu.
            var nguoiDung = AddNguoiDung("an@example.vn", "Nguyễn", "An", null);
            new NhanVien { NguoiDungId = nguoiDung.Id, ChucVuId = chucVu.Id }.Insert();
            // ChucVus is sorted by Ten: Phó before Trưởng, and after the rename Giám đốc before
            // Phó.
            Assert.Equal(new[] { "Phó phòng", "Trưởng phòng" }, SecurityCache.ChucVus.Select(c => c.Ten));

            Assert.Equal("Trưởng phòng", ChucVu.LayDanhSachChucVuNguoiDung(nguoiDung.Id).Single().Ten);
            chucVu.Ten = "Giám đốc";
            chucVu.Update();
            Assert.Equal(new[] { "Giám đốc", "Phó phòng" }, SecurityCache.ChucVus.Select(c => c.Ten));
            // After the delete, the cache drops this ChucVu and the user's list is empty.
            chucVu.Delete();
            Assert.Equal(new[] { "Phó phòng" }, SecurityCache.ChucVus.Select(c => c.Ten));
            Assert.Empty(ChucVu.LayDanhSachChucVuNguoiDung(nguoiDung.Id));
        }

        [Fact]
        public void NhomLamViec_IsSystemClearsTheUnit_AndTheCacheFollowsChanges()
        {
            // IsSystem makes Insert clear ThuocDonViId, so the system group ends with null and the
            // other keeps 5, and Update does the same below.
            var heThong = new NhomLamViec { Ten = "Hệ thống", IsSystem = true, ThuocDonViId = 5 };
            heThong.Insert();
            var nhom = new NhomLamViec { Ten = "Nhóm", ThuocDonViId = 5 };
            nhom.Insert();
            // Inserting the user with DanhSachNhomLamViecCuaNguoiDung set links it to nhom, as the
            // lookup below shows.
            var nguoiDung = new NguoiDung("an@example.vn", "An", "Nguyễn", "09", "TS") { DanhSachNhomLamViecCuaNguoiDung = new System.Collections.Generic.List<NhomLamViec> { nhom } };
            nguoiDung.Insert();

            Assert.Null(KhachHangContext.NhomLamViecs.Single(heThong.Id).ThuocDonViId);
            Assert.Equal(5, KhachHangContext.NhomLamViecs.Single(nhom.Id).ThuocDonViId);
            Assert.Equal("Nhóm", KhachHangContext.NhomLamViecs.LayDanhSachNhomLamViecTheoNguoiDung(nguoiDung.Id).Single().Ten);
            Assert.Equal(new[] { "Hệ thống", "Nhóm" }, SecurityCache.NhomLamViecs.Select(n => n.Ten));
            nhom.IsSystem = true;
            nhom.Update();
            Assert.Null(KhachHangContext.NhomLamViecs.Single(nhom.Id).ThuocDonViId);
            heThong.Delete();
            Assert.Equal(new[] { "Nhóm" }, SecurityCache.NhomLamViecs.Select(n => n.Ten));
        }

        [Fact]
        public void NhomQuyen_OfAUser_ByIdEmailOrLogin_AndTheCacheFollowsChanges()
        {
            // As with NhomLamViec, IsSystem makes Insert drop ThuocDonViId.
            var quanTri = new NhomQuyen { Ten = "Quản trị", IsSystem = true, ThuocDonViId = 5 };
            quanTri.Insert();
            var nhapLieu = new NhomQuyen { Ten = "Nhập liệu", ThuocDonViId = 5 };
            nhapLieu.Insert();
            var nguoiDung = new NguoiDung("an@example.vn", "An", "Nguyễn", "09", "TS") { TenDangNhap = "an", DanhSachNhomQuyenCuaNguoiDung = new System.Collections.Generic.List<NhomQuyen> { quanTri } };
            nguoiDung.Insert();

            Assert.Null(KhachHangContext.NhomQuyens.Single(quanTri.Id).ThuocDonViId);
            Assert.Equal(5, KhachHangContext.NhomQuyens.Single(nhapLieu.Id).ThuocDonViId);
            // The user's NhomQuyen list is found by Id, by email and by TenDangNhap, and an email
            // with no user gives an empty list.
            Assert.Equal("Quản trị", KhachHangContext.NhomQuyens.LayDanhSachNhomQuyenTheoNguoiDung(nguoiDung.Id).Single().Ten);
            Assert.Equal("Quản trị", KhachHangContext.NhomQuyens.LayDanhSachNhomQuyenTheoNguoiDung("an@example.vn").Single().Ten);
            Assert.Equal("Quản trị", KhachHangContext.NhomQuyens.LayDanhSachNhomQuyenTheoNguoiDung("an").Single().Ten);
            Assert.Empty(KhachHangContext.NhomQuyens.LayDanhSachNhomQuyenTheoNguoiDung("ai@example.vn"));
            Assert.Equal("Quản trị", KhachHangContext.NguoiDungThuocNhomQuyens.Single("NguoiDungId = @0", nguoiDung.Id).NhomQuyen.Ten);
            // A new link row with no NhomQuyenId set gives a null NhomQuyen.
            Assert.Null(new NguoiDungThuocNhomQuyen().NhomQuyen);

            // NhomQuyens is sorted by Ten, not by Id: Nhập liệu (Id 2) comes before Quản trị (Id
            // 1).
            Assert.Equal(new[] { "Nhập liệu", "Quản trị" }, SecurityCache.NhomQuyens.Select(n => n.Ten));
            nhapLieu.Ten = "Biên tập";
            nhapLieu.Update();
            Assert.Equal(new[] { "Biên tập", "Quản trị" }, SecurityCache.NhomQuyens.Select(n => n.Ten));
            nhapLieu.Delete();
            Assert.Equal(new[] { "Quản trị" }, SecurityCache.NhomQuyens.Select(n => n.Ten));
        }

        [Fact]
        public void PhanMem_AnAppIsItsOwnApp_AndDeleteTakesItsParts()
        {
            var app = new PhanMem { Ten = "Một cửa", Loai = "app" };
            app.Insert();
            var module = new PhanMem { Ten = "Hồ sơ", Loai = "module", ParentId = app.Id, AppId = app.Id };
            module.Insert();
            var chucNang = new PhanMem { Ten = "Tiếp nhận", Loai = "chucnang", ParentId = module.Id, AppId = app.Id };
            chucNang.Insert();
            new PhongBan { Ten = "Sở A", DanhSachPhanMem = new System.Collections.Generic.List<PhanMem> { app } }.Insert();

            // Inserting a PhanMem of Loai app with no AppId sets its AppId to its own Id.
            Assert.Equal(app.Id, KhachHangContext.PhanMems.Single(app.Id).AppId);
            Assert.Equal("Một cửa(Hồ sơ(Tiếp nhận))", Shape(SecurityCache.PhanMemTree(app.Id), p => p.Ten));
            // PhanMems is keyed by Id and holds all three rows.
            Assert.Equal(3, SecurityCache.PhanMems.Count);
            module.Ten = "Hồ sơ một cửa";
            module.Update();
            Assert.Equal("Hồ sơ một cửa", SecurityCache.PhanMems[module.Id].Ten);

            // Deleting the module takes its chucnang child too, but the DonViPhanMem link of Sở A
            // to the app stays.
            module.Delete();
            Assert.Equal(new[] { "Một cửa" }, KhachHangContext.PhanMems.All().Select(p => p.Ten));
            Assert.Equal(1, KhachHangContext.DonViPhanMems.Count());
            // A row whose parent is gone is left out of the tree.
            new PhanMem { Ten = "Lẻ", Loai = "chucnang", ParentId = chucNang.Id, AppId = app.Id }.Insert();
            Assert.Equal("Một cửa", Shape(SecurityCache.PhanMemTree(app.Id), p => p.Ten));
            new PhanMem { Ten = "Hồ sơ", Loai = "module", ParentId = app.Id, AppId = app.Id }.Insert();
            // The app's delete removes every PhanMem row and the unit's link row, even Lẻ, which
            // no parent chain from the app reaches.
            app.Delete();
            Assert.Equal(0, KhachHangContext.PhanMems.Count());
            Assert.Equal(0, KhachHangContext.DonViPhanMems.Count());
            Assert.Empty(SecurityCache.PhanMems);
        }

        [Fact]
        public void NhanVien_InsertUpdateDelete_ClearTheCache()
        {
            Assert.Empty(SecurityCache.NhanViens);
            // PhongBanId 1 matches no PhongBan row here, and the staff row is stored and listed
            // all the same.
            var nhanVien = new NhanVien { PhongBanId = 1, ChucVuText = "Chuyên viên" };
            nhanVien.Insert();
            Assert.Equal("Chuyên viên", SecurityCache.NhanViens.Single().ChucVuText);

            nhanVien.ChucVuText = "Trưởng phòng";
            nhanVien.Update();
            Assert.Equal("Trưởng phòng", SecurityCache.NhanViens.Single().ChucVuText);
            nhanVien.Delete();
            Assert.Empty(SecurityCache.NhanViens);
        }
    }
}
