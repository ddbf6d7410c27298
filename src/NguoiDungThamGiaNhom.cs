/*
 * Entity row pairing a NguoiDungId with a NhomLamViecId plus a creation time. It overrides
 * nothing, so saving and loading come entirely from Entity<T>.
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
    public class NguoiDungThamGiaNhom : Entity<NguoiDungThamGiaNhom>
    {
        public NguoiDungThamGiaNhom() { }

        public NguoiDungThamGiaNhom(bool defaults) : base(defaults)
        {
        }

        public Int32? Id { get; set; }
        public Int32? NguoiDungId { get; set; }
        public Int32? NhomLamViecId { get; set; }
        public DateTime? CreatedOn { get; set; }
    }
}
