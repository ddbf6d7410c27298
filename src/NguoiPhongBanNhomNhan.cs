/*
 * Plain carrier object, not an Entity, holding an id, name, type name, email, nullable date and
 * nullable integer.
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
    public class NguoiPhongBanNhomNhan
    {

        /// <summary>
        /// Fills six of the seven properties; NhanLoai is left null and must be assigned
        /// separately.
        /// </summary>
        public NguoiPhongBanNhomNhan(Int32? id, string ten, string tenLoai, string email, DateTime? ngayBaoCao,Int32? nhiemVu) 
        {
            Id = id;
            Ten = ten;
            TenLoai = tenLoai;
            Email=email;
            NgayBaoCao =ngayBaoCao;
            NhiemVu =nhiemVu;
        }

        public NguoiPhongBanNhomNhan() { }

        public Int32? Id { get; set; }

        public string Ten { get; set; }

        public string TenLoai { get; set; }

        public string Email { get; set; }
        public DateTime? NgayBaoCao { get; set; }

        public Int32? NhiemVu { get; set; }

        public string NhanLoai { get; set; }

    }

}
