/*
 * Entity row linking a DoiTuongSuDungId to a ChucNangId, with ControllerName, ActionName and a
 * nullable ChoPhep. A query helper fetches rows by DoiTuongDuocPhanQuyenId and ChucNangId. The
 * helper reads no fields of the instance it is called on, so any PhanQuyen object, even an empty
 * one, can serve as the receiver.
 */
using System;
using System.Web;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.Dynamic;
using LinqToDB;
using LinqToDB.Mapping;
using LinqToDB.Configuration;
using System.Data.SqlClient;
namespace QUADARIO.KhachHang
{
    public class PhanQuyen : Entity<PhanQuyen>
    {

        /// <summary>
        /// lấy tất cả phan quyen có chức năng id và đối tượng id truyền vào
        /// </summary>
        public IEnumerable<PhanQuyen> GetPhanQuyenTheoDoiThuongVaChucnang(string doiTuongDuocPhanQuyen, int? chucNangId)
        {
            // The filter names @0 and @1, which line up with the two trailing arguments in order:
            // doiTuongDuocPhanQuyen fills @0 and chucNangId fills @1. DoiTuongDuocPhanQuyenId is a
            // string column, so the first argument is matched as text.
            return KhachHangContext.PhanQuyens.All(@"DoiTuongDuocPhanQuyenId = @0 AND  ChucNangId = @1", null, 0, doiTuongDuocPhanQuyen, chucNangId);
        }

        public PhanQuyen() { }

        public PhanQuyen(bool defaults) : base(defaults)
        {
        }

        public Int32? Id { get; set; }
        public Int32? DoiTuongSuDungId { get; set; }
        public string TenDoiTuongSuDung { get; set; }
        public string LoaiDoiTuongSuDung { get; set; }
        public string DoiTuongDuocPhanQuyenId { get; set; }
        public Int32? ChucNangId { get; set; }
        public string TenChucNang { get; set; }
        public string ControllerName { get; set; }
        public string ActionName { get; set; }
        public Boolean? ChoPhep { get; set; }
        public DateTime? CreatedOn { get; set; }
    }
}
