/*
 * Searches customers for a dropdown and maps each hit into a DropdownKhachHang. Type masv takes
 * student records from ADO_UIS.GetInfoSinhVien, reading its DataTable by column name. Every other
 * type queries NguoiDung rows whose Loai is khachhang or vanglai, then narrows them by identity
 * number, by tax code or by a full-text name search, depending on type. An empty keyword gives an
 * empty list, except for masv.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;

namespace QUADARIO.KhachHang
{
    public partial class NguoiDung : Entity<NguoiDung>
    {
        /// <summary>
        /// type: cn:cá nhân, tc:tổ chức, cnht: cá nhân theo tên, tcht: tổ chức theo tên, masv: mã sinh viên
        /// </summary>
        public static IEnumerable<DropdownKhachHang> LayDanhSachKhachHang(string keyword = "", string type = "")
        {
            var list = new List<DropdownKhachHang>();
            // masv returns before the keyword check, so even an empty keyword reaches
            // GetInfoSinhVien.
            if (type == "masv")
            {
                var data = ADO_UIS.GetInfoSinhVien(keyword);
                if (data.Rows.Count > 0)
                {
                    foreach (DataRow item in data.Rows)
                    {
                        // A DBNull cell becomes an empty string through ToString. BirthDay becomes
                        // null when it is missing or empty; otherwise it goes through
                        // DateTime.Parse with the current culture, which throws on text it cannot
                        // parse.
                        var ketqua = new DropdownKhachHang()
                        {
                            TenDayDu = item["StudentName"].ToString(),
                            TenHienThi = item["StudentName"].ToString(),
                            SoCMND = item["IDCard"].ToString(),
                            NoiCapCMND = item["IssuePlaceIDCard"].ToString(),
                            DiaChi = item["PermanentResidence"].ToString(),
                            QuocTich = item["CountryName"].ToString(),
                            Email = item["Email"].ToString(),
                            SoDT = item["ContactPersonPhone"].ToString(),
                            MaSinhVien = item["StudentID"].ToString(),
                            MaKhoaHoc = item["CourseID"].ToString(),
                            MaKhoaHocGoc = item["OriginCourseID"].ToString(),
                            MaNganhHoc = item["OlogyID"].ToString(),
                            MaLop = item["ClassStudentID"].ToString(),
                            TinhTrangSinhVien = item["StudyStatusName"].ToString(),
                            MaKhoa = item["DepartmentID"].ToString(),
                            TenKhoa = item["DepartmentName"].ToString(),
                            NgaySinh = item["BirthDay"] != DBNull.Value && !string.IsNullOrEmpty(item["BirthDay"].ToString()) ? (DateTime?)DateTime.Parse(item["BirthDay"].ToString()) : null

                        };
                        list.Add(ketqua);
                    }
                }
                return list;
            }

            if (!string.IsNullOrEmpty(keyword))
            {
                // Each query receives all three forms. For keyword Minh they are Minh for exact
                // match at @0, %Minh% for LIKE at @1, and Minh in double quotes as a CONTAINS
                // phrase at @2. Any double quote inside the keyword becomes a space so it cannot
                // end the phrase early.
                var keywordLike = "%" + keyword + "%";
                var keywordContains = "\"" + keyword.Replace("\"", " ") + "\"";

                var sql = "select * from NguoiDung";
                // A type that matches none of the four filters, such as the empty default, keeps
                // only this Loai condition and returns every khachhang and vanglai row.
                var where = "(Loai = 'khachhang' or Loai = 'vanglai')";
                if (type == "cn")
                {
                    where += " and (SoCMND = @0 or SoCMND like @1) ";
                }


                if (type == "tc")
                {
                    where += " and (MaSoThue = @0 or MaSoThue like @1) ";
                }


                // cnht treats a null IsToChuc as an individual, while tcht below needs it to be
                // exactly 1.
                if (type == "cnht")
                {
                    where += " and (IsToChuc = 0 or IsToChuc is null) and Contains(Ten ,@2)";
                }

                if (type == "tcht")
                {
                    where += " and IsToChuc = 1 and Contains(Ten ,@2)";
                }

                sql = sql + " where " + (!string.IsNullOrWhiteSpace(where) ? where : "1=2");

                foreach (var item in KhachHangContext.Query(sql, new object[] { keyword, keywordLike, keywordContains }))
                {
                    // TenHienThi is filled from TenDayDu, just as the student branch fills both
                    // from StudentName.
                    var ketqua = new DropdownKhachHang()
                    {
                        Id = item.Id,
                        TenDayDu = item.TenDayDu,
                        Ten = item.Ten,
                        NDD_Ten = item.NDD_Ten,
                        SoCMND = item.SoCMND,
                        NgaySinh = item.NgaySinh,
                        NDD_NgaySinh = item.NDD_NgaySinh,
                        GioiTinh = item.GioiTinh,
                        NDD_GioiTinh = item.NDD_GioiTinh,
                        QuocTich = item.QuocTich,
                        NDD_QuocTich = item.NDD_QuocTich,
                        TinhThanh = item.TinhThanh,
                        NDD_TinhThanh = item.NDD_TinhThanh,
                        QuanHuyen = item.QuanHuyen,
                        NDD_QuanHuyen = item.NDD_QuanHuyen,
                        PhuongXa = item.PhuongXa,
                        NDD_PhuongXa = item.NDD_PhuongXa,
                        DiaChi = item.DiaChi,
                        NDD_DiaChi = item.NDD_DiaChi,
                        NgayCapCMND = item.NgayCapCMND,
                        NoiCapCMND = item.NoiCapCMND,
                        SoDKKD = item.SoDKKD,
                        NgayCapQuyetDinh = item.NgayCapQuyetDinh,
                        SoQuyetDinhThanhLap = item.SoQuyetDinhThanhLap,
                        MaSoThue = item.MaSoThue,
                        Website = item.Website,
                        Email = item.Email,
                        SoDT = item.SoDT,

                        IsToChuc = item.IsToChuc,
                        TenHienThi = item.TenDayDu,
                        MaSinhVien = item.MaSinhVien,
                        MaKhoaHoc = item.MaKhoaHoc,
                        MaKhoaHocGoc = item.MaKhoaHocGoc,
                        MaNganhHoc = item.MaNganhHoc,
                        MaLop = item.MaLop,
                        TinhTrangSinhVien = item.TinhTrangSinhVien,
                        MaKhoa = item.MaKhoa,
                        TenKhoa = item.TenKhoa,
                        NamSinh = item.NamSinh
                    };
                    list.Add(ketqua);
                }
            }
            return list;
        }
    }
}
