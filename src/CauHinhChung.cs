/*
 * Entity record holding Loai and GiaTri strings with an optional DonViId, a TenApp string and
 * optional CreatedOn; strings start null.
 */
using System;
namespace QUADARIO.KhachHang
{
	public class CauHinhChung:Entity<CauHinhChung>
	{
		 public int Id {get;set;}
        public string Loai { get; set; } = default;
        public int? DonViId {get;set;}
        public string GiaTri { get; set; } = default;
        public string TenApp { get; set; } = default;
        public DateTime? CreatedOn {get;set;}

        public CauHinhChung() : base()
        {}
	}
}
