using System.IO;
using System.Linq;
using QUADARIO.KhachHang;
using Xunit;
public class Smoke
{
    [Fact]
    public void Loads()
    {
        File.Delete("khachhang-tests.db");
        KhachHangContext.Execute(File.ReadAllText("Schema.sql"));
        var pb = new PhongBan { Ten = "Đơn vị", Loai = "donvi" };
        pb.Insert();
        var nd = new NguoiDung("a@b.c", "Đức", "Nguyễn", "09", "TS") { DonViId = pb.Id, TenDayDu = "Nguyễn Đức" };
        nd.DanhSachThongTinNhanVienCuaNguoiDung = new System.Collections.Generic.List<NhanVien> { new NhanVien { PhongBanId = pb.Id } };
        var id = nd.Insert();
        var back = KhachHangContext.NguoiDungs.Single(id);
        Assert.Equal("a@b.c", back.Email);
        Assert.Single(back.DanhSachThongTinNhanVienCuaNguoiDung);
        var found = NguoiDung.LayDanhSachNguoiNhan("", "Đức", "nd").ToList();
        Assert.Single(found);
    }
}
