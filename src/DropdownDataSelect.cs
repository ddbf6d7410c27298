/*
 * Two plain data classes with no persistence base and no behavior of their own. DropdownDataSelect
 * holds a row of ids, names, email, image URL and a Guid, and can be filled by its positional
 * constructor or through properties. DropdownKhachHang has only the implicit constructor, so
 * callers fill it property by property. Every value type is nullable, so any field that is never
 * assigned stays null rather than taking a default like 0 or false.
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
    public class DropdownDataSelect
    {

        /// <summary>
        /// Copies each argument into the property of the matching position. Because loai defaults
        /// to null, callers can omit the last argument. Type is not a parameter, so it stays null
        /// unless it is set after construction.
        /// </summary>
        public DropdownDataSelect(int? id,int? pbId,int? donviId, string ten, string tenpb, string tendv, string email, string urlImg, Guid? pbGuidId, string loai = null)
        {
            NguoiDungId = id;
            PhongBanId = pbId;
            DonViId = donviId;
            Ten = ten;
            TenPB = tenpb;
            TenDonVi = tendv;
            Email = email;
            UrlImg = urlImg;
            PhongBanGuidId = pbGuidId;
            Loai = loai;
        }

        /// <summary>
        /// The parameterless form lets object initializers and deserializers create instances with
        /// every property null.
        /// </summary>
        public DropdownDataSelect() { }
        public int? NguoiDungId { get; set; }
        public int? PhongBanId { get; set; }
        public int? DonViId { get; set; }
        public string Ten { get; set; }
        public string TenPB { get; set; }
        public string TenDonVi { get; set; }
        public string Email { get; set; }
        public string UrlImg { get; set; }

        public string Loai { get; set; }
        public Guid? PhongBanGuidId { get; set; }
        /// <summary>
        /// Type is separate from Loai, and neither constructor writes it.
        /// </summary>
        public string Type { get; set; }
    }


    public class DropdownKhachHang
    {
        public Int32? Id { get; set; }
        public String TenDayDu { get; set; }
        public String SoDT { get; set; }
        public String Ten { get; set; }
        /// <summary>
        /// Each NDD_ property is independent of its unprefixed twin; setting one never touches the
        /// other.
        /// </summary>
        public String NDD_Ten { get; set; }
        public String Email{ get; set; }
        public DateTime? NgaySinh { get; set; }
        public DateTime? NDD_NgaySinh { get; set; }
        public Boolean? GioiTinh { get; set; }
        public Boolean? NDD_GioiTinh { get; set; }
        public String SoCMND { get; set; }
        public DateTime? NgayCapCMND { get; set; }
        /// <summary>
        /// This string sits beside NgayCapCMND, and nothing here keeps the two in step. The same
        /// holds for sNgaySinh and NamSinh next to NgaySinh.
        /// </summary>
        public String NgayCapCMNDStr { get; set; }
        public String NoiCapCMND { get; set; }
        public String QuocTich{ get; set; }
        public String NDD_QuocTich { get; set; }
        public Int32? TinhThanh { get; set; }
        public Int32? NDD_TinhThanh { get; set; }
        public Int32? QuanHuyen { get; set; }
        public Int32? NDD_QuanHuyen { get; set; }
        public Int32? PhuongXa { get; set; }
        public Int32? NDD_PhuongXa { get; set; }
        public String DiaChi { get; set; }
        public String NDD_DiaChi { get; set; }
        public String SoDKKD { get; set; }
        public String SoQuyetDinhThanhLap { get; set; }
        public DateTime? NgayCapQuyetDinh { get; set; }
        public String MaSoThue { get; set; }
        public String Website { get; set; }
        public Boolean? IsToChuc { get; set; }
        public String TenHienThi { get; set; }
        public String sNgaySinh { get; set; }
        // sinh vien
        public string MaSinhVien { get; set; }
        public string MaKhoaHoc { get; set; }
        public string MaKhoaHocGoc { get; set; }
        public string MaNganhHoc { get; set; }
        public string MaLop { get; set; }
        public string TinhTrangSinhVien { get; set; }
        public string MaKhoa { get; set; }
        public string TenKhoa { get; set; }

        public string NamSinh { get; set; }
    }
}
