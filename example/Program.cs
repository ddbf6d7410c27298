/*
 * The library's one short example: loads the schema into a fresh SQLite file behind the SQL Server
 * stand-in, makes a unit with a department, a role group, a user and a permission through the
 * library's own classes, and prints what the library reads back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QUADARIO.KhachHang;

class Program
{
    static void Main()
    {
        // Each run starts from an empty database file; File.Delete raises no error when the file
        // does not exist yet.
        File.Delete("khachhang-example.db");
        // Schema.sql is looked up next to the built program, not in the working directory, so it
        // has to be copied to the output folder.
        KhachHangContext.Execute(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema.sql")));

        var root = new PhongBan { Ten = "Root" };
        // Insert stores the generated key on the entity, so each node is inserted before its child
        // reads that Id as PhongBanParentId.
        root.Insert();
        var donVi = new PhongBan { Ten = "Sở Nội vụ", Loai = "donvi", ThuTu = 1, PhongBanParentId = root.Id };
        donVi.Insert();
        var phongBan = new PhongBan { Ten = "Phòng Tổ chức", Loai = "phongban", ThuTu = 1, PhongBanParentId = donVi.Id };
        phongBan.Insert();

        var nhomQuyen = new NhomQuyen { Ten = "Quản trị" };
        nhomQuyen.Insert();
        // The search at the end joins NhanVien on the user, PhongBan on NhanVien.PhongBanId and
        // PhongBan again on DonViId, so these two links decide whether the user is found.
        var nguoiDung = new NguoiDung("an.nguyen@example.vn", "An", "Nguyễn Văn", "0900000000", "ThS")
        {
            DonViId = donVi.Id,
            TenDayDu = "Nguyễn Văn An",
            DanhSachNhomQuyenCuaNguoiDung = new List<NhomQuyen> { nhomQuyen },
            DanhSachThongTinNhanVienCuaNguoiDung = new List<NhanVien> { new NhanVien { PhongBanId = phongBan.Id } }
        };
        var id = nguoiDung.Insert();
        // Only Menu_1 gets a permission row for the group, so the two KiemTraQuyen calls below
        // compare an object that has a row with one that has none.
        new PhanQuyen { LoaiDoiTuongSuDung = "NhomQuyen", DoiTuongSuDungId = nhomQuyen.Id, TenDoiTuongSuDung = nhomQuyen.Ten, DoiTuongDuocPhanQuyenId = "Menu_1", ChucNangId = 1, ChoPhep = true }.Insert();

        var docLai = KhachHangContext.NguoiDungs.Single(id);
        Console.WriteLine("User {0}: {1} <{2}>, role groups: {3}", docLai.Id, docLai.TenDayDu, docLai.Email,
            string.Join(", ", docLai.DanhSachNhomQuyenCuaNguoiDung.Select(n => n.Ten)));
        Console.WriteLine("KiemTraQuyen Menu_1: {0}", SecurityCache.KiemTraQuyen("Menu_1", 1, docLai.Email, docLai.DanhSachNhomQuyenCuaNguoiDung));
        Console.WriteLine("KiemTraQuyen Menu_2: {0}", SecurityCache.KiemTraQuyen("Menu_2", 1, docLai.Email, docLai.DanhSachNhomQuyenCuaNguoiDung));
        Console.WriteLine("PhongBanTreeRenderByParent({0}): {1}", donVi.Id, SecurityCache.PhongBanTreeRenderByParent(donVi.Id, "cap"));
        foreach (var nguoiNhan in NguoiDung.LayDanhSachNguoiNhan("", "Văn An", "nd"))
            Console.WriteLine("LayDanhSachNguoiNhan \"Văn An\": {0}, {1}, {2} ({3})", nguoiNhan.Ten, nguoiNhan.TenPB, nguoiNhan.TenDonVi, nguoiNhan.Email);
    }
}
