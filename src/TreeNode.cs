/*
 * Holds a generic tree of nodes and turns it into either HTML list markup for an AngularJS page or
 * nested entity objects. Nodes are built top-down with AddChild, which sets Parent and also
 * registers the new node in the Elements list of its parent and every ancestor, so FindNode on any
 * node searches its whole subtree without recursion. The HTML methods read id, name, type and
 * order from each Data value through delegates. The entity methods rebuild the hierarchy as
 * PhongBan, Menu, DonViHanhChinh or PhanMem objects, while RenderList with three delegates walks
 * upward and returns the path from a node to the root.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace QUADARIO.KhachHang
{
    public class TreeNode<T> : IEnumerable<TreeNode<T>>
    {
        public T Data { get; set; }
        public TreeNode<T> Parent { get; set; }
        public List<TreeNode<T>> Children { get; set; }

        /// <summary>
        /// A node is a leaf when Children is empty, so a root with no children also counts as a
        /// leaf; Render treats that case on its own.
        /// </summary>
        public bool IsLeaf
        {
            get { return Children.Count == 0; }
        }

        public TreeNode(T data)
        {
            Data = data;
            Children = new List<TreeNode<T>>();
            // Elements starts out holding the node itself, so FindNode can also match the node it
            // is called on.
            Elements = new List<TreeNode<T>>();
            Elements.Add(this);
        }

        public TreeNode<T> AddChild(T child)
        {
            // Parent has to be set here because later AddChild calls on the new node climb through
            // it to register grandchildren with every ancestor.
            var node = new TreeNode<T>(child) { Parent = this };
            Children.Add(node);
            RegisterChildForSearch(node);

            return node;
        }

        #region searching
        public List<TreeNode<T>> Elements { get; set; }
        /// <summary>
        /// Adds the node to this Elements list, then repeats on each ancestor up to the root.
        /// Example: root.AddChild(A) gives root.Elements [root, A]; A.AddChild(B) then gives
        /// A.Elements [A, B] and root.Elements [root, A, B]. Only AddChild maintains these lists,
        /// so a node attached by editing Children or Parent directly is not found.
        /// </summary>
        private void RegisterChildForSearch(TreeNode<T> node)
        {
            Elements.Add(node);
            if (Parent != null)
                Parent.RegisterChildForSearch(node);
        }

        /// <summary>
        /// Returns the first match in Elements order, which is creation order rather than tree
        /// order, or null when nothing matches.
        /// </summary>
        public TreeNode<T> FindNode(Func<TreeNode<T>, bool> predicate)
        {
            return Elements.FirstOrDefault(predicate);
        }
        #endregion

        private static string NameHtml(string name)
        {
            // The name is HTML-encoded, and the ng-non-bindable span stops AngularJS from
            // evaluating braces in the name as expressions.
            return "<span ng-non-bindable>" + WebUtility.HtmlEncode(name) + "</span>";
        }

        #region iterating
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Depth-first pre-order through nested iterators: the node itself, then each child's whole
        /// subtree in Children order. For root→A→B plus root→C it yields root, A, B, C.
        /// </summary>
        public IEnumerator<TreeNode<T>> GetEnumerator()
        {
            yield return this;
            foreach (var directChild in Children)
                foreach (var anyChild in directChild)
                    yield return anyChild;
        }
        #endregion

        /// <summary>
        /// Renders only this one node as a single li. Its children are not emitted; the ol is
        /// written empty, with the node id as its element id. Nodes with children, and a root with
        /// no children, get the folder form (a label plus an expand checkbox), and every other node
        /// gets the file form.
        /// </summary>
        public String Render(
            Func<T, int?> getId,
            Func<T, string> getName,
            Func<T, int?> getParentId,
            Func<T, string> getLoai,
            Func<T, int?> getThuTu)
        {
            String result = "";
            if (!IsLeaf || (Parent == null && Children.Count() == 0))
            {
                result += "<li>";

                // Node id 1 gets a label without the ThuTu prefix, Thêm and Sửa links, and a
                // checkbox that starts checked. Other folders show ThuTu.Name with Sửa, Xóa and an
                // app.quanlynhanvien link for that id.
                if (getId(Data) == 1)
                {
                    result += "<label for= 'subfolder" + getId(Data) + "'>" + NameHtml(getName(Data))
                    + " <a ng-click = _aClickThemDonVi(" + getId(Data)
                    + ",'" + getLoai(Data)
                    + "') > Thêm </a> | <a ng-click = _aClickSuaDonVi(" + getId(Data)
                    + ",'" + getLoai(Data)
                    + "') > Sửa </a> </label><input ng-click='_lblClickExpand(" + getId(Data) +
                    ")' type = 'checkbox' checked='checked'  id='subfolder" + getId(Data) + "' />";
                }
                else
                {
                    result += "<label for= 'subfolder" + getId(Data) + "'>" +getThuTu(Data) + "." + NameHtml(getName(Data))
                    + " <a ng-click = _aClickSuaDonVi(" + getId(Data) + ",'"+ getLoai(Data) +"') > Sửa </a> | <a ng-click = '_aClickXoaDonVi(" + getId(Data) + ")' > Xóa </a> |<a ui-sref='app.quanlynhanvien({ phongBanId: "+getId(Data)+"})'>Xem người dùng </a></label>" +
                        "<input ng-click='_lblClickExpand(" + getId(Data) + ")' type = 'checkbox' id='subfolder" + getId(Data) + "' />";
                }

                result += "<ol id='" + getId(Data) + "'>";
                result += "</ol>";
                result += "</li>";
            }
            else
            {
                result += "<li class='file'><label>" + getThuTu(Data) + "." + NameHtml(getName(Data)) + " <a ng-click = _aClickSuaDonVi(" + getId(Data) + ",'" + getLoai(Data) + "') > Sửa </a> | <a ng-click = '_aClickXoaDonVi(" + getId(Data) + ")' > Xóa </a> |<a ui-sref='app.quanlynhanvien({ phongBanId: " + getId(Data) + "})'>Xem người dùng </a></label>";
                result += "</li>";
            }
            return result;
        }

        /// <summary>
        /// Produces the same single-node markup as Render but without action links, and a root with
        /// no children falls through to the file form.
        /// </summary>
        public String Render2(
         Func<T, int?> getId,
         Func<T, string> getName,
         Func<T, int?> getParentId,
         Func<T, string> getLoai,
         Func<T, int?> getThuTu)
        {
            String result = "";
            if (!IsLeaf)
            {
                result += "<li>";
                if (getId(Data) == 1)
                {
                    result += "<label for= 'subfolder" + getId(Data) + "'>" + NameHtml(getName(Data))
                    + "</label><input ng-click='_lblClickExpand(" + getId(Data) +
                    ")' type = 'checkbox' checked='checked'  id='subfolder" + getId(Data) + "' />";
                }
                else
                {
                    result += "<label for= 'subfolder" + getId(Data) + "'>" + getThuTu(Data) + "." + NameHtml(getName(Data))
                    + "</label>" +
                        "<input ng-click='_lblClickExpand(" + getId(Data) + ")' type = 'checkbox' id='subfolder" + getId(Data) + "' />";
                }
                result += "<ol id='" + getId(Data) + "'>";
                result += "</ol>";
                result += "</li>";
            }
            else
            {
                result += "<li class='file'><label>" + getThuTu(Data) + "." + NameHtml(getName(Data)) + "</label>";
                result += "</li>";
            }
            return result;
        }

        /// <summary>
        /// Renders the whole subtree recursively as nested dd-list/dd-item markup. A node named
        /// exactly Root emits no li of its own, so its children's ol becomes the top level.
        /// </summary>
        public String Render(Func<T, int?> getId, Func<T, string> getName)
        {
            String result = "";
            if (getName(Data) != "Root")
                result += "<li class='dd-item' data-id='" + getId(Data).ToString() + "'>" +
                            "<div class='dd-handle'>" + NameHtml(getName(Data)) + "</div>";

            if (!IsLeaf)
            {
                result += "<ol class='dd-list'>";
                foreach (var child in Children)
                    result += child.Render(getId, getName);
                result += "</ol>";
            }
            if (getName(Data) != "Root")
                result += "</li>";
            return result;
        }
        /// <summary>
        /// Walks upward and returns this node first, then each ancestor up to the root; for B under
        /// A under root the list is B, A, root. The (int) cast throws InvalidOperationException
        /// when getId returns null.
        /// </summary>
        public List<PhongBan> RenderList(Func<T, int?> getId, Func<T, string> getName, Func<T, int?> getParent)
        {
            List<PhongBan> result = new List<PhongBan>();
            result.Add(new PhongBan()
            {
                Id = (int)getId(Data),
                Ten = getName(Data),
                PhongBanParentId = getParent(Data)
            });
            if (Parent != null)
            {
                result.AddRange(Parent.RenderList(getId, getName, getParent));
            }
            return result;
        }
        /// <summary>
        /// Collects only the ids of this node and all its descendants, in pre-order with the node
        /// itself first.
        /// </summary>
        public List<PhongBan> GetListDelete(Func<T, int?> getId)
        {
            List<PhongBan> result = new List<PhongBan>();
            result.Add(new PhongBan()
            {
                Id = (int)getId(Data)
            });
            if (!IsLeaf)
            {
                foreach (var child in Children)
                    result.AddRange(child.GetListDelete(getId));
            }
            return result;
        }
        /// <summary>
        /// Uses the same pre-order walk as GetListDelete and also fills Ten.
        /// </summary>
        public List<PhongBan> GetList(Func<T, int?> getId, Func<T, string> getName)
        {
            List<PhongBan> result = new List<PhongBan>();
            result.Add(new PhongBan()
            {
                Id = (int)getId(Data),
                Ten = getName(Data)
            });
            if (!IsLeaf)
            {
                foreach (var child in Children)
                    result.AddRange(child.GetList(getId, getName));

            }
            return result;
        }
        /// <summary>
        /// Builds a nested Menu that mirrors this subtree, appending each child's Menu to
        /// DanhSachMenuCons in Children order.
        /// </summary>
        public Menu RenderList(Func<T, int?> getId, Func<T, string> getName, Func<T, string> getDuongDan, Func<T, bool?> getAnHien,
            Func<T, int?> getMenuCha, Func<T, int?> getThuTu, Func<T, string> getTenIcon)
        {
            Menu result = new Menu()
            {
                Id = (int)getId(Data),
                Ten = getName(Data),
                DuongDan = getDuongDan(Data),
                An = getAnHien(Data),
                MenuChaId = getMenuCha(Data),
                ThuTu = getThuTu(Data),
                TenIcon = getTenIcon(Data)
            };
            if (!IsLeaf)
            {
                foreach (var child in Children)
                    result.DanhSachMenuCons.Add(child.RenderList(getId, getName, getDuongDan, getAnHien, getMenuCha, getThuTu,getTenIcon));

            }
            return result;
        }

        /// <summary>
        /// The delegate builds the PhongBan for each node. Its DanhSachPhongBan is then replaced
        /// with a fresh list holding only the converted children, so any list the delegate set is
        /// dropped.
        /// </summary>
        public PhongBan RenderPhongBanList(Func<T, PhongBan> phongban)
        {
            PhongBan result = phongban(Data);
            result.DanhSachPhongBan = new List<PhongBan>();
            if (!IsLeaf)
            {
                foreach (var child in Children)
                    result.DanhSachPhongBan.Add(child.RenderPhongBanList(phongban));

            }
            return result;
        }

        /// <summary>
        /// Follows the same pattern: the delegate's object gets a new DanhSachDonViHanhChinh filled
        /// with the children's results.
        /// </summary>
        public DonViHanhChinh RenderDonViHanhChinhList(Func<T, DonViHanhChinh> donvihanhchinh)
        {
            DonViHanhChinh result = donvihanhchinh(Data);
            result.DanhSachDonViHanhChinh = new List<DonViHanhChinh>();
            if (!IsLeaf)
            {
                foreach (var child in Children)
                    result.DanhSachDonViHanhChinh.Add(child.RenderDonViHanhChinhList(donvihanhchinh));

            }
            return result;
        }

        /// <summary>
        /// Converts the subtree recursively to PhanMem objects, adding each child's result to
        /// children in order.
        /// </summary>
        public PhanMem RenderPhanMem(Func<T, int?> getId, Func<T, string> getName, Func<T, string> getMoTa, Func<T, string> getLoai, Func<T, int?> getCapCha)
        {
            PhanMem result = new PhanMem()
            {
                Id = (int)getId(Data),
                Ten = getName(Data),
                MoTa = getMoTa(Data),
                Loai=getLoai(Data),
                ParentId = getCapCha(Data)

            };
            if (!IsLeaf)
            {
                foreach (var child in Children)
                    result.children.Add(child.RenderPhanMem(getId, getName, getMoTa, getLoai, getCapCha));

            }
            return result;
        }
    }
}
