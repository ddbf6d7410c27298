/*
 * Builds a fixed four-node tree of PhongBan records and checks the tree's behaviour against it:
 * lookup, parent links, pre-order enumeration, the HTML strings from each rendering overload, the
 * flat lists walking up or down, and conversions into nested menu, department, administrative-unit
 * and software objects. xUnit creates a new class instance for each test, so every test starts
 * from the tree the constructor builds.
 */
using System.Linq;
using Xunit;

namespace QUADARIO.KhachHang.Tests
{
    /// <summary>
    /// In memory: Root (1) holds A (2), which holds B (3), and C (4).
    /// </summary>
    public class TreeNodeTests
    {
        /// <summary>
        /// Root has ThuTu 0 and no Loai; the expected root label carries no number prefix and
        /// passes '' as the Loai argument, unlike the children's '1.' and '2.'.
        /// </summary>
        readonly TreeNode<PhongBan> root = new TreeNode<PhongBan>(new PhongBan { Id = 1, Ten = "Root", ThuTu = 0 });
        readonly TreeNode<PhongBan> a, b, c;

        public TreeNodeTests()
        {
            // AddChild returns the new node, which is kept so tests can compare by reference with
            // Assert.Same; the name "C<" checks that names are HTML-escaped to C&lt;.
            a = root.AddChild(new PhongBan { Id = 2, Ten = "A", PhongBanParentId = 1, ThuTu = 1, Loai = "donvi" });
            b = a.AddChild(new PhongBan { Id = 3, Ten = "B", PhongBanParentId = 2, ThuTu = 1, Loai = "phongban" });
            c = root.AddChild(new PhongBan { Id = 4, Ten = "C<", PhongBanParentId = 1, ThuTu = 2, Loai = "donvi" });
        }

        /// <summary>
        /// The five selectors are positional: id, name, parent id, Loai, ThuTu.
        /// </summary>
        string Render(TreeNode<PhongBan> node)
        {
            return node.Render(t => t.Id, t => t.Ten, t => t.PhongBanParentId, t => t.Loai, t => t.ThuTu);
        }

        /// <summary>
        /// Render2 takes the same selectors, but the expected output has no add or edit links.
        /// </summary>
        string Render2(TreeNode<PhongBan> node)
        {
            return node.Render2(t => t.Id, t => t.Ten, t => t.PhongBanParentId, t => t.Loai, t => t.ThuTu);
        }

        [Fact]
        public void AddChild_RegistersTheNodeWithEveryAncestor_AndEnumeratesInPreOrder()
        {
            // FindNode searches downward and includes the start node: root reaches grandchild B, A
            // finds itself, but A never reaches its sibling C.
            Assert.Same(b, root.FindNode(n => n.Data.Ten == "B"));
            Assert.Same(a, b.Parent);
            Assert.Null(a.FindNode(n => n.Data.Ten == "C<"));
            Assert.Same(a, a.FindNode(n => n.Data.Id == 2));
            // Enumeration is pre-order, so A's subtree (2, 3) comes before C (4).
            Assert.Equal(new[] { 1, 2, 3, 4 }, root.Select(n => n.Data.Id.Value));
            Assert.True(c.IsLeaf);
        }

        [Fact]
        public void Render_WritesOneNode_AsFolderOrFile()
        {
            // A node with children renders as a folder with a checkbox and an empty ol keyed by
            // its id; only root gets the checked attribute and the Thêm link.
            Assert.Equal("<li><label for= 'subfolder1'><span ng-non-bindable>Root</span> <a ng-click = _aClickThemDonVi(1,'') > Thêm </a> | <a ng-click = _aClickSuaDonVi(1,'') > Sửa </a> </label>"
                + "<input ng-click='_lblClickExpand(1)' type = 'checkbox' checked='checked'  id='subfolder1' /><ol id='1'></ol></li>", Render(root));
            Assert.StartsWith("<li><label for= 'subfolder2'>1.<span ng-non-bindable>A</span> <a ng-click = _aClickSuaDonVi(2,'donvi') > Sửa </a>", Render(a));
            Assert.StartsWith("<li class='file'><label>2.<span ng-non-bindable>C&lt;</span> <a ng-click = _aClickSuaDonVi(4,'donvi') >", Render(c));
            Assert.Equal("<li><label for= 'subfolder2'>1.<span ng-non-bindable>A</span></label><input ng-click='_lblClickExpand(2)' type = 'checkbox' id='subfolder2' /><ol id='2'></ol></li>", Render2(a));
            Assert.Equal("<li class='file'><label>2.<span ng-non-bindable>C&lt;</span></label></li>", Render2(c));

            // A childless node is still a folder for Render but a file for Render2.
            var alone = new TreeNode<PhongBan>(new PhongBan { Id = 7, Ten = "X", ThuTu = 3 });
            Assert.StartsWith("<li><label for= 'subfolder7'>3.", Render(alone));
            Assert.StartsWith("<li class='file'>", Render2(alone));
        }

        [Fact]
        public void RenderWithTwoDelegates_NestsTheSubtree_WithoutARootItem()
        {
            // The two-delegate overload omits the root's own item and nests each child's list; a
            // leaf yields just its li with no inner ol.
            Assert.Equal("<ol class='dd-list'>"
                + "<li class='dd-item' data-id='2'><div class='dd-handle'><span ng-non-bindable>A</span></div><ol class='dd-list'>"
                + "<li class='dd-item' data-id='3'><div class='dd-handle'><span ng-non-bindable>B</span></div></li></ol></li>"
                + "<li class='dd-item' data-id='4'><div class='dd-handle'><span ng-non-bindable>C&lt;</span></div></li></ol>",
                root.Render(t => t.Id, t => t.Ten));
            Assert.Equal("<li class='dd-item' data-id='3'><div class='dd-handle'><span ng-non-bindable>B</span></div></li>", b.Render(t => t.Id, t => t.Ten));
        }

        [Fact]
        public void Lists_WalkUpToTheRootOrDownThroughTheSubtree()
        {
            // The path runs from B up to Root, and the root's parent id is null.
            var path = b.RenderList(t => t.Id, t => t.Ten, t => t.PhongBanParentId);
            Assert.Equal(new[] { "B", "A", "Root" }, path.Select(p => p.Ten));
            Assert.Equal(new int?[] { 2, 1, null }, path.Select(p => p.PhongBanParentId));
            // GetListDelete and GetList both include the start node itself before its descendants.
            Assert.Equal(new int?[] { 1, 2, 3, 4 }, root.GetListDelete(t => t.Id).Select(p => p.Id));
            Assert.Equal(new[] { "A", "B" }, a.GetList(t => t.Id, t => t.Ten).Select(p => p.Ten));
        }

        [Fact]
        public void Conversions_RebuildTheHierarchy()
        {
            // Loai becomes DuongDan in the menu items, as B's expected "phongban" shows.
            var menu = root.RenderList(t => t.Id, t => t.Ten, t => t.Loai, t => false, t => t.PhongBanParentId, t => t.ThuTu, t => "icon");
            Assert.Equal(new[] { "A", "C<" }, menu.DanhSachMenuCons.Select(m => m.Ten));
            Assert.Equal("phongban", menu.DanhSachMenuCons[0].DanhSachMenuCons.Single().DuongDan);
            Assert.Empty(menu.DanhSachMenuCons[1].DanhSachMenuCons);

            // The selector leaves DanhSachPhongBan null, yet the result's lists are filled, so the
            // conversion assigns the children itself; leaf C gets an empty list.
            var phongBan = root.RenderPhongBanList(t => new PhongBan { Id = t.Id, Ten = t.Ten, DanhSachPhongBan = null });
            Assert.Equal("B", phongBan.DanhSachPhongBan[0].DanhSachPhongBan.Single().Ten);
            Assert.Empty(phongBan.DanhSachPhongBan[1].DanhSachPhongBan);

            // ChaId comes from the parent id, so B's is 2.
            var donVi = root.RenderDonViHanhChinhList(t => new DonViHanhChinh { Id = t.Id, Ten = t.Ten, ChaId = t.PhongBanParentId });
            Assert.Equal(new[] { "A", "C<" }, donVi.DanhSachDonViHanhChinh.Select(d => d.Ten));
            Assert.Equal(2, donVi.DanhSachDonViHanhChinh[0].DanhSachDonViHanhChinh.Single().ChaId);

            // Children go in the lowercase children list, and ParentId carries the parent id.
            var phanMem = root.RenderPhanMem(t => t.Id, t => t.Ten, t => "mô tả", t => t.Loai, t => t.PhongBanParentId);
            Assert.Equal("B", phanMem.children[0].children.Single().Ten);
            Assert.Equal(2, phanMem.children[0].children.Single().ParentId);
        }
    }
}
