/*
 * Entity record holding a TenKyNghi string, two optional DateTime values ThoiGianBatDau and
 * ThoiGianKetThuc, an optional DonViId and CreatedOn.
 */
using System;
namespace QUADARIO.KhachHang
{
	public class DanhSachNgayNghi:Entity<DanhSachNgayNghi>
	{
		public int Id {get;set;}
        public string TenKyNghi { get; set; } = default;
        public DateTime? ThoiGianBatDau {get;set;}
        public DateTime? ThoiGianKetThuc {get;set;}
        public int? DonViId {get;set;}
        public DateTime? CreatedOn {get;set;}

        public DanhSachNgayNghi() : base()
        {}
	}
}
