/*
 * Builds a small PhongBan hierarchy with two users, then checks the trees SecurityCache derives
 * from it, how they follow inserts, updates, deletes and re-parenting, and the HTML list items
 * rendered from them with names encoded. The asserts expect Ids 1, 2, 3… in insert order within
 * each test.
 */
using System.Linq;
using Xunit;

namespace QUADARIO.KhachHang.Tests
{
    /// <summary>
    /// Root (1) holds the units A (2, CapTiepNhan 1) and B (3); A holds the department 4 and the
    /// group 5, which also hangs under Root by PhongBanTheoNhomParentId.
    /// </summary>
    public class CayPhongBanTests : DbTest
    {
        readonly NguoiDung nguoiDung;

        public CayPhongBanTests()
        {
            AddPhongBan("Root", null, null);
            // Inserted directly, since AddPhongBan takes no CapTiepNhan, and the name carries
            // markup for the encoding checks.
            var a = new PhongBan { Ten = "Sở <A>", Loai = "donvi", PhongBanParentId = 1, ThuTu = 1, CapTiepNhan = 1 };
            a.Insert();
            AddPhongBan("Sở B", "donvi", 1, 2);
            AddPhongBan("Phòng Tổ chức", "phongban", 2, 1);
            new PhongBan { Ten = "Nhóm 1", Loai = "nhom", PhongBanParentId = 2, PhongBanTheoNhomParentId = 1, ThuTu = 2 }.Insert();
            // An (user 1) has a staff row in department 4, and Bình (user 2) has one in unit 2
            // itself.
            nguoiDung = AddNguoiDung("an@example.vn", "Nguyễn", "An", 2, 4);
            AddNguoiDung("binh@example.vn", "Trần", "Bình <b>", 2, 2);
        }

        static string Shape(TreeNode<PhongBan> node)
        {
            return Shape(node, p => p.Id.ToString());
        }

        [Fact]
        public void Trees_AreBuiltFromTheRows()
        {
            // The unit 6 hangs under the department 4, the department 7 under a row that is gone.
            AddPhongBan("Trung tâm", "donvi", 4);
            AddPhongBan("Phòng lẻ", "phongban", 99);
            var cuong = AddNguoiDung("cuong@example.vn", "Lê", "Cường", 2, 6);

            // Cường's node is row 6, with parents up to unit 2 but not Root, so RenderList from it
            // gives 6, 4, 2.
            var cuaMotNguoi = SecurityCache.DonViTreeCuaMotNguoi(cuong.Id);
            Assert.Equal(new int?[] { 6, 4, 2 }, cuaMotNguoi.RenderList(p => p.Id, p => p.Ten, p => p.PhongBanParentId).Select(p => p.Id));
            Assert.Equal("2(4(6))", Shape(cuaMotNguoi.Parent.Parent));
            Assert.Equal(4, SecurityCache.DonViTreeCuaMotNguoi(nguoiDung.Id).Data.Id);
            // Unit 6, under department 4, stays out of PhongBanTree, and row 7, whose parent 99 is
            // missing, is in no tree.
            Assert.Equal("1(2,3)", Shape(SecurityCache.PhongBanTree));
            Assert.Equal("1(2(4(6),5),3)", Shape(SecurityCache.DonViPhongBanTree));
            Assert.Equal("1(2(4(6),5),3)", Shape(SecurityCache.PhongBanTree_V1));
            // PhongBanTree_V2 follows PhongBanTheoNhomParentId, and PhongBanTreeCapTiepNhan holds
            // only unit 2, the one row with CapTiepNhan. The last two CapTiepNhan names match no
            // row inserted here.
            Assert.Equal("1(5)", Shape(SecurityCache.PhongBanTree_V2));
            Assert.Equal("1(2)", Shape(SecurityCache.PhongBanTreeCapTiepNhan));
            Assert.Equal(new[] { "Sở <A>", "Cấp Huyện", "Cấp Xã" }, SecurityCache.CapTiepNhan.Select(p => p.Ten));

            var nhom = KhachHangContext.PhongBans.Single(5);
            nhom.Ten = "Nhóm 2";
            // The rename and the delete reach PhongBanTree_V2 without a Clear.
            nhom.Update();
            Assert.Equal("Nhóm 2", SecurityCache.PhongBanTree_V2.Children.Single().Data.Ten);
            nhom.Delete();
            Assert.Equal("1", Shape(SecurityCache.PhongBanTree_V2));

            // Sở B (3) moves under the later unit 8, so the unit 9 under it is read before it.
            var cuc = new PhongBan { Ten = "Cục", Loai = "donvi", PhongBanParentId = 2, CapTiepNhan = 1 };
            cuc.Insert();
            var soB = KhachHangContext.PhongBans.Single(3);
            soB.PhongBanParentId = cuc.Id;
            soB.CapTiepNhan = 2;
            soB.Update();
            new PhongBan { Ten = "Chi cục", Loai = "donvi", PhongBanParentId = 3, CapTiepNhan = 5 }.Insert();
            // Node 3 sits under 8 despite its lower Id, and under unit 2 the new unit 8 comes
            // before department 4.
            Assert.Equal("1(2(8(3(9))))", Shape(SecurityCache.PhongBanTreeCapTiepNhan));
            Assert.Equal("1(2(8(3(9)),4(6)))", Shape(SecurityCache.PhongBanTree_V1));
            Assert.Equal("1(2(8(3(9)),4(6)))", Shape(SecurityCache.DonViPhongBanTree));
        }

        [Fact]
        public void Markup_NamesTheRightNodes_Encoded()
        {
            var rendered = SecurityCache.PhongBanTreeRendered(null);
            Assert.StartsWith("<li><label for= 'subfolder1'><span ng-non-bindable>Root</span> <a ng-click = _aClickThemDonVi(1,'')", rendered);
            Assert.Contains("<ol id='1'></ol>", rendered);
            Assert.Contains("subfolder1", SecurityCache.PhongBanTreeRendered(null, "nhom"));

            rendered = SecurityCache.PhongBanCapTiepNhanTreeRendered(2);
            Assert.StartsWith("<li><label for= 'subfolder2'>1.<span ng-non-bindable>S", rendered);
            Assert.Contains("&lt;A&gt;", rendered);
            Assert.DoesNotContain("<A>", rendered);

            // Starting at Root's children, unit 2 gets a subfolder label and an add link with its
            // Id and Loai, while childless Sở B is a plain li class='file'.
            rendered = SecurityCache.PhongBanTreeRenderByParent(null, "cap");
            Assert.StartsWith("<li><label for= 'subfolder2'>1.", rendered);
            Assert.Contains("&lt;A&gt; <a ng-click = \"_aClickThemDonVi(2,'donvi')\"", rendered);
            Assert.Contains("<li class='file'><label>2.S", rendered);
            Assert.Contains("_aClickXoaDonVi(3)", rendered);
            Assert.Contains("_aClickXoaDonVi(4)", SecurityCache.PhongBanTreeRenderByParent(2, "cap"));
            Assert.Contains("_aClickXoaDonVi(5)", SecurityCache.PhongBanTreeRenderByParent(null));

            // Only unit 2, the row with CapTiepNhan, gets _aClickXemHoSo, while the rendering
            // below links both units.
            rendered = SecurityCache.PhongBanCapTiepNhanTreeRenderByParent(1);
            Assert.Contains("_aClickXemHoSo(2)", rendered);
            Assert.DoesNotContain("_aClickXemHoSo(3)", rendered);
            rendered = SecurityCache.DanhSachDonViTreeRenderByParent(1);
            Assert.Contains("_aClickXemKhachHang(2)", rendered);
            Assert.Contains("_aClickXemKhachHang(3)", rendered);

            // Unit 2 has only a department and a group below it, so this rendering is empty.
            rendered = SecurityCache.PhongBanTreeRenderByParentDonVi(1);
            Assert.Contains("subfolder2", rendered);
            Assert.Contains("subfolder3", rendered);
            Assert.Equal("", SecurityCache.PhongBanTreeRenderByParentDonVi(2));

            // Department 4 and group 5 both get 'donvi' choose links. Bình, with a staff row in
            // unit 2, is listed with the name encoded, while An, in department 4, is not.
            rendered = SecurityCache.PhongBanTreeAndUserRenderByParentDonVi(2);
            Assert.Contains("_lblClickChose('donvi', 4)", rendered);
            Assert.Contains("_lblClickChose('donvi', 5)", rendered);
            Assert.Contains("<li id=\"idNhanVien2\"", rendered);
            Assert.Contains("&lt;b&gt;</a>", rendered);
            Assert.DoesNotContain("<b>", rendered);
            Assert.DoesNotContain("idNhanVien" + nguoiDung.Id, rendered);
        }
    }
}
