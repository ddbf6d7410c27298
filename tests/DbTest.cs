using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QUADARIO.KhachHang;
using Xunit;

// SecurityCache is static and the stand-in shares one SQLite connection: the tests run one by one.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QUADARIO.KhachHang.Tests
{
    /// <summary>
    /// Each test starts on the schema with no rows and an empty SecurityCache.
    /// </summary>
    public abstract class DbTest
    {
        static bool loaded;

        protected DbTest()
        {
            if (!loaded)
            {
                File.Delete("khachhang-tests.db");
                KhachHangContext.Execute(File.ReadAllText("Schema.sql"));
                loaded = true;
            }
            foreach (var table in KhachHangContext.Query("SELECT DISTINCT TABLE_NAME FROM INFORMATION_SCHEMA.COLUMNS"))
                KhachHangContext.Execute("DELETE FROM [" + table.TABLE_NAME + "]");
            SecurityCache.Clear();
        }

        protected static PhongBan AddPhongBan(string ten, string loai, int? parentId, int thuTu = 1)
        {
            var phongBan = new PhongBan { Ten = ten, Loai = loai, PhongBanParentId = parentId, ThuTu = thuTu };
            phongBan.Insert();
            return phongBan;
        }

        /// <summary>
        /// The tree written as label(child,child…), to compare in one assertion.
        /// </summary>
        protected static string Shape<T>(TreeNode<T> node, Func<T, string> label)
        {
            return label(node.Data) + (node.Children.Count == 0 ? "" : "(" + string.Join(",", node.Children.Select(n => Shape(n, label))) + ")");
        }

        /// <summary>
        /// A user of the unit donViId with a staff row in each of the departments.
        /// </summary>
        protected static NguoiDung AddNguoiDung(string email, string ho, string ten, int? donViId, params int?[] phongBanIds)
        {
            var nguoiDung = new NguoiDung(email, ten, ho, "0900000000", "ThS") { DonViId = donViId, TenDayDu = ho + " " + ten };
            nguoiDung.DanhSachThongTinNhanVienCuaNguoiDung = new List<NhanVien>();
            foreach (var phongBanId in phongBanIds)
                nguoiDung.DanhSachThongTinNhanVienCuaNguoiDung.Add(new NhanVien { PhongBanId = phongBanId });
            nguoiDung.Insert();
            return nguoiDung;
        }
    }
}
