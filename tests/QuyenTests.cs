/*
 * Checks permission rows as seen through SecurityCache and the menu trees built from Menu rows.
 * Grants are matched by user email or by role-group name, so QuanTri holds an unsaved group that
 * only needs its name.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace QUADARIO.KhachHang.Tests
{
    public class QuyenTests : DbTest
    {
        static readonly List<NhomQuyen> QuanTri = new List<NhomQuyen> { new NhomQuyen { Ten = "Quản trị" } };
        static readonly List<NhomQuyen> KhongNhom = new List<NhomQuyen>();

        static void AddPhanQuyen(string loai, string ten, string doiTuong, bool choPhep)
        {
            // Every grant uses function id 1, so calls with function 2 find none.
            new PhanQuyen { LoaiDoiTuongSuDung = loai, TenDoiTuongSuDung = ten, DoiTuongDuocPhanQuyenId = doiTuong, ChucNangId = 1, ChoPhep = choPhep }.Insert();
        }

        static string Shape(TreeNode<Menu> node)
        {
            // Each node prints its id, starred when An is true.
            return Shape(node, m => m.Id + (m.An == true ? "*" : ""));
        }

        [Fact]
        public void KiemTraQuyen_AllowsByEmailOrRoleGroupName_AndRefusesOtherwise()
        {
            AddPhanQuyen("NguoiDung", "an@example.vn", "Menu_1", true);
            AddPhanQuyen("NhomQuyen", "Quản trị", "Menu_2", true);
            AddPhanQuyen("NhomQuyen", "Quản trị", "Menu_3", false);

            Assert.Equal("Quản trị", new PhanQuyen().GetPhanQuyenTheoDoiThuongVaChucnang("Menu_2", 1).Single().TenDoiTuongSuDung);
            Assert.Empty(new PhanQuyen().GetPhanQuyenTheoDoiThuongVaChucnang("Menu_2", 2));
            Assert.Equal(3, SecurityCache.PhanQuyens.Count());
            Assert.True(SecurityCache.KiemTraQuyen("Menu_1", 1, "an@example.vn", KhongNhom));
            // A grant to one email does not reach another user, even one in a group.
            Assert.False(SecurityCache.KiemTraQuyen("Menu_1", 1, "binh@example.vn", QuanTri));
            Assert.True(SecurityCache.KiemTraQuyen("Menu_2", 1, "binh@example.vn", QuanTri));
            Assert.False(SecurityCache.KiemTraQuyen("Menu_2", 2, "binh@example.vn", QuanTri));
            // Role-group grants need the group in the caller's list.
            Assert.False(SecurityCache.KiemTraQuyen("Menu_2", 1, "an@example.vn", KhongNhom));
            // A row with ChoPhep false refuses.
            Assert.False(SecurityCache.KiemTraQuyen("Menu_3", 1, "binh@example.vn", QuanTri));
        }

        [Fact]
        public void MenuTrees_HangUnderRoot60_AndThePermissionTreeSetsAn()
        {
            // Menus get ids 1 to 6 in this order: 1 hangs under root 60, 2 and 3 under 1, 4 under
            // 2, 5 under 4, and 6 under 99, which is not a menu, so it drops out of the tree.
            new Menu { Ten = "Hệ thống", MenuChaId = 60, ThuTu = 1, An = false }.Insert();
            new Menu { Ten = "Người dùng", MenuChaId = 1, ThuTu = 2, DuongDan = "/nguoidung", An = false }.Insert();
            new Menu { Ten = "Phòng ban", MenuChaId = 1, ThuTu = 1, DuongDan = "/phongban", An = true }.Insert();
            new Menu { Ten = "Chi tiết", MenuChaId = 2, ThuTu = 1, An = false }.Insert();
            new Menu { Ten = "Mục", MenuChaId = 4, ThuTu = 1, An = false }.Insert();
            new Menu { Ten = "Mục của menu đã xóa", MenuChaId = 99, ThuTu = 1, An = false }.Insert();
            AddPhanQuyen("NguoiDung", "an@example.vn", "Menu_2", true);

            // Siblings follow ThuTu, so 3 comes before 2.
            Assert.Equal("60(1(3*,2(4(5))))", Shape(SecurityCache.MenuTree));
            // For the user granted Menu_2 node 2 is marked An, for the other user it is not; in
            // both trees nodes 4 and 5 are left out.
            Assert.Equal("60(1(3*,2*))", Shape(SecurityCache.MenuTreePermission("an@example.vn", KhongNhom)));
            Assert.Equal("60(1(3*,2))", Shape(SecurityCache.MenuTreePermission("binh@example.vn", KhongNhom)));
        }
    }
}
