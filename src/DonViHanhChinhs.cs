/*
 * Loads one DonViHanhChinh by id and fills its DanhSachDonViHanhChinh with the rows whose ChaId
 * equals that id; an id with no row gives null.
 */
using System;
using System.Linq;

/// <summary>
/// Repository for table:DonViHanhChinh
/// </summary>
namespace QUADARIO.KhachHang
{
    public class DonViHanhChinhs : Repository<DonViHanhChinh>
    {
        public override DonViHanhChinh Single(int? id)
        {
            var dvhc = base.Single(id);
            if (dvhc == null) return null;
            dvhc.DanhSachDonViHanhChinh = KhachHangContext.DonViHanhChinhs.All("ChaId=@0", null, 0, id).ToList();
            return dvhc;
        }
    }
}
