/*
 * Finds a user's work groups by reading their NguoiDungThamGiaNhom links and selecting the
 * NhomLamViec rows whose Id is among the linked ids; a user with no links gets an empty result.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Repository for table:NhomLamViec
/// </summary>
namespace QUADARIO.KhachHang
{
    public class NhomLamViecs : Repository<NhomLamViec>
    {
        public IEnumerable<NhomLamViec> LayDanhSachNhomLamViecTheoNguoiDung(int? id)
        {
            var dsThamGia = KhachHangContext.NguoiDungThamGiaNhoms.All("NguoiDungId=@0", null, 0, id);
            var parmId = dsThamGia.CommaSeparate(t => t.NhomLamViecId);
            return KhachHangContext.NhomLamViecs.All("Id IN (" + parmId + ")");
        }
    }
}
