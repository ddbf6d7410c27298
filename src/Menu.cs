/*
 * Describes one menu entry with a label, a path and a link, a hidden flag, a parent menu id, a
 * sort order, an icon name and a creation time. It also carries an in-memory list of child menus.
 */
using System;
using System.Collections.Generic;

namespace QUADARIO.KhachHang
{
    public class Menu : Entity<Menu>
    {
        #region Public Property
        public int? Id { get; set; }

        public string Ten { get; set; }

        public string DuongDan { get; set; }

        public string Href { get; set; }

        public bool? An { get; set; }

        public int? MenuChaId { get; set; }

        public int? ThuTu { get; set; }

        public string TenIcon { get; set; }

        public DateTime? CreatedOn { get; set; }
        #endregion

        public List<Menu> DanhSachMenuCons { get; set; }

        #region Constructor

        public Menu()
        {
            DanhSachMenuCons = new List<Menu>();
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one does not create DanhSachMenuCons here.
        /// </summary>
        public Menu(bool defaults)
            : base(defaults)
        {
        }

        #endregion
    }
}
