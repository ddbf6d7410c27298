/*
 * Entity row pairing a NguoiDungId with a NhomQuyenId. Instead of storing the linked NhomQuyen,
 * the NhomQuyen property looks it up in SecurityCache each time it is read.
 */
using System;
using System.Web;
using System.Data;
using System.Linq;
using Newtonsoft.Json;
using System.Dynamic;
using LinqToDB;
using LinqToDB.Mapping;
using LinqToDB.Configuration;
using System.Data.SqlClient;
namespace QUADARIO.KhachHang
{
    public class NguoiDungThuocNhomQuyen : Entity<NguoiDungThuocNhomQuyen>
    {
        public NhomQuyen NhomQuyen
        {
            get
            {
                if (NhomQuyenId.HasValue)
                {
                    // The lookup runs against the cache on every get, so this object never holds
                    // its own copy. SingleOrDefault yields null when no entry has this Id and
                    // throws if two entries share it.
                    return SecurityCache.NhomQuyens.Where(t => t.Id == NhomQuyenId).SingleOrDefault();
                }
                else 
                    return null;

            }
        }
        public NguoiDungThuocNhomQuyen() { }

        public NguoiDungThuocNhomQuyen(bool defaults) : base(defaults)
        {
        }

        public Int32? Id { get; set; }
        public Int32? NguoiDungId { get; set; }
        public Int32? NhomQuyenId { get; set; }
        public DateTime? CreatedOn { get; set; }
    }
}
