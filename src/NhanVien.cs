/*
 * Entity row whose Insert, Update and Delete each call the base implementation first and then
 * clear the "NhanVienKey" cache entry. That way later cached reads are rebuilt from the database.
 * If the base call throws, the clear is skipped and the cached data stays as it was.
 */
using System;
using System.Web;
using Newtonsoft.Json;
using System.Dynamic;
using LinqToDB;
using LinqToDB.Mapping;
using LinqToDB.Configuration;
using System.Data.SqlClient;
namespace QUADARIO.KhachHang
{
    public class NhanVien : Entity<NhanVien>
    {
        public NhanVien() { }
        public override void Delete()
        {
            base.Delete();
            SecurityCache.Clear("NhanVienKey");
        }

        public override Int32 Insert()
        {
            // The id is captured before clearing so the value from the base insert is returned
            // unchanged.
            var id = base.Insert();
            SecurityCache.Clear("NhanVienKey");
            return id;
        }
        public override void Update()
        {
            base.Update();
            SecurityCache.Clear("NhanVienKey");
        }

        /// <summary>
        /// Passes the defaults flag straight to the Entity&lt;T&gt; constructor.
        /// </summary>
        public NhanVien(bool defaults) : base(defaults)
        {
        }

        public Int32? Id { get; set; }
        public Int32? NguoiDungId { get; set; }
        public Int32? PhongBanId { get; set; }
        public Int32? ChucVuId { get; set; }
        public string ChucVuText { get; set; }
        public Int32? ThuocDonViId { get; set; }
        public string LoaiChucVu { get; set; }
        public Int32? ThuTu { get; set; }
        public Guid? HRMHoSoOid { get; set; }
        public Guid? HRMBoPhanOid { get; set; }
        public Guid? HRMChucVuOid { get; set; }
        public DateTime? CreatedOn { get; set; }
    }
}
