/*
 * Stores a permission-holder record with a name, a description, a string IdTuCap field and a
 * creation time. The bool constructor passes defaults to the Entity base.
 */
using System;

namespace QUADARIO.KhachHang
{
    public class DoiTuongDuocPhanQuyen : Entity<DoiTuongDuocPhanQuyen>
    {
        public int? Id { get; set; }

        public string Ten { get; set; }

        public string IdTuCap { get; set; }

        public string MoTa { get; set; }

        public DateTime? CreatedOn { get; set; }

        #region Constructor

        public DoiTuongDuocPhanQuyen()
        {
        }

        public DoiTuongDuocPhanQuyen(bool defaults)
            : base(defaults)
        {
        }

        #endregion
    }
}
