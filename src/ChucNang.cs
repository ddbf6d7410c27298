/*
 * Holds one function record, meaning a named controller and action pair with a description, the id
 * of a permission-holder object kept as a string, and a creation time.
 */
using System;

namespace QUADARIO.KhachHang
{
    public class ChucNang : Entity<ChucNang>
    {
        #region Public Property

        public int? Id { get; set; }

        public string Ten { get; set; }

        public string ControllerName { get; set; }

        public string ActionName { get; set; }

        public string MoTa { get; set; }

        public string DoiTuongDuocPhanQuyenId { get; set; }

        public DateTime? CreatedOn { get; set; }
        #endregion

        #region Constructor

        public ChucNang()
        {
        }

        /// <summary>
        /// Passes the defaults flag to the Entity base constructor and adds no setup of its own.
        /// </summary>
        public ChucNang(bool defaults)
            : base(defaults)
        {

        }

        #endregion
    }
}
