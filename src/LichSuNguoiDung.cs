/*
 * Flat record holding a snapshot of a user's account, contact, identity-document, address and
 * organisation fields, plus ThucHien and CreatedOn. The constructor that takes a NguoiDung copies
 * its fields one by one into the matching properties. Every property here is a nullable value type
 * or a string, so later changes to that NguoiDung object do not alter a record that has already
 * been built. The defaults constructor forwards to the Entity base class and copies nothing.
 */
using System;
namespace QUADARIO.KhachHang
{
    // Entity property definations
    public partial class LichSuNguoiDung
    {
        public int? Id { get; set; }
        /// <summary>
        /// The NguoiDung constructor does not assign this property.
        /// </summary>
        public int? NguoiDungId { get; set; }
        public int? DonViId { get; set; }
        public string TenDangNhap { get; set; }
        public string MatKhau { get; set; }
        public string Photo { get; set; }
        public string HoVaTenDem { get; set; }
        public string HocHamHocViVietTat { get; set; }
        public string SoDT { get; set; }
        public string Ten { get; set; }
        public string NDD_Ten { get; set; }
        public string Email { get; set; }
        public DateTime? NgaySinh { get; set; }
        public DateTime? NDD_NgaySinh { get; set; }
        public int? NguoiQuanLyId { get; set; }
        public bool? KhongChoDangNhap { get; set; }
        public bool? KhongChoDoiMatKhau { get; set; }
        public bool? DoiMatKhauKhiDangNhapLanDau { get; set; }
        public bool? MatKhauKhongHetHan { get; set; }
        public DateTime? NgayDangNhapCuoiCung { get; set; }
        public bool? DangNhapLanDau { get; set; }
        public bool? DangOnline { get; set; }
        public bool? GioiTinh { get; set; }
        public bool? NDD_GioiTinh { get; set; }
        public string SoCMND { get; set; }
        public DateTime? NgayCapCMND { get; set; }
        public string NoiCapCMND { get; set; }
        public string QuocTich { get; set; }
        public string NDD_QuocTich { get; set; }
        public int? TinhThanh { get; set; }
        public int? NDD_TinhThanh { get; set; }
        public int? QuanHuyen { get; set; }
        public int? NDD_QuanHuyen { get; set; }
        public int? PhuongXa { get; set; }
        public int? NDD_PhuongXa { get; set; }
        public string DiaChi { get; set; }
        public string NDD_DiaChi { get; set; }
        public string NguyenQuan { get; set; }
        public string SoDKKD { get; set; }
        public string SoQuyetDinhThanhLap { get; set; }
        public DateTime? NgayCapQuyetDinh { get; set; }
        public string MaSoThue { get; set; }
        public string SoFax { get; set; }
        public string Website { get; set; }
        public bool? DaXoa { get; set; }
        public string Loai { get; set; }
        public DateTime? NgayDangKy { get; set; }
        public Guid? HRMOid { get; set; }
        public string TenDayDu { get; set; }
        public bool? IsToChuc { get; set; }
        /// <summary>
        /// Neither ThucHien nor CreatedOn is filled by the copying constructor, so they stay null
        /// unless set after construction.
        /// </summary>
        public string ThucHien { get; set; }
        public DateTime? CreatedOn { get; set; }
    }

    // Entity metadata and validation rules
    public partial class LichSuNguoiDung : Entity<LichSuNguoiDung>
    {
        public LichSuNguoiDung()
        {
        }
        /// <summary>
        /// Copies the user's fields into same-named properties, taking Id from nd.Id as well.
        /// Fields with the NDD_ prefix are copied from the matching NDD_ fields of the user,
        /// separate from their unprefixed counterparts. If nd is null, the first access throws
        /// NullReferenceException. Adding a property to the record needs a matching assignment
        /// here, or the new field stays null in every snapshot.
        /// </summary>
        public LichSuNguoiDung(NguoiDung nd)
        {
            this.Id = nd.Id;
            this.DonViId = nd.DonViId;
            this.TenDangNhap = nd.TenDangNhap;
            this.MatKhau = nd.MatKhau;
            this.Photo= nd.Photo;
            this.HoVaTenDem = nd.HoVaTenDem;
            this.HocHamHocViVietTat= nd.HocHamHocViVietTat;
            this.SoDT = nd.SoDT;
            this.Ten =nd.Ten;
            this.NDD_Ten =nd.NDD_Ten;
            this.Email= nd.Email;
            this.NgaySinh= nd.NgaySinh;
            this.NDD_NgaySinh= nd.NDD_NgaySinh;
            this.NguoiQuanLyId= nd.NguoiQuanLyId;
            this.KhongChoDangNhap= nd.KhongChoDangNhap;
            this.KhongChoDoiMatKhau= nd.KhongChoDoiMatKhau;
            this.DoiMatKhauKhiDangNhapLanDau=nd.DoiMatKhauKhiDangNhapLanDau;
            this.MatKhauKhongHetHan=nd.MatKhauKhongHetHan;
            this.NgayDangNhapCuoiCung =nd.NgayDangNhapCuoiCung;
            this.DangNhapLanDau= nd.DangNhapLanDau;
            this.DangOnline= nd.DangOnline;
            this.GioiTinh =nd.GioiTinh;
            this.NDD_GioiTinh= nd.NDD_GioiTinh;
            this.SoCMND= nd.SoCMND;
            this.NgayCapCMND= nd.NgayCapCMND;
            this.NoiCapCMND =nd.NoiCapCMND;
            this.QuocTich = nd.QuocTich;
            this.NDD_QuocTich= nd.NDD_QuocTich;
            this.TinhThanh = nd.TinhThanh;
            this.NDD_TinhThanh = nd.NDD_TinhThanh;
            this.QuanHuyen = nd.QuanHuyen;
            this.NDD_QuanHuyen= nd.NDD_QuanHuyen;
            this.PhuongXa = nd.PhuongXa;
            this.NDD_PhuongXa= nd.NDD_PhuongXa;
            this.DiaChi=nd.DiaChi;
            this.NDD_DiaChi= nd.NDD_DiaChi;
            this.NguyenQuan= nd.NguyenQuan;
            this.SoDKKD = nd.SoDKKD;
            this.SoQuyetDinhThanhLap=nd.SoQuyetDinhThanhLap;
            this.NgayCapQuyetDinh = nd.NgayCapQuyetDinh;
            this.MaSoThue= nd.MaSoThue;
            this.SoFax=nd.SoFax;
            this.Website=nd.Website;
            this.DaXoa = nd.DaXoa;
            this.Loai = nd.Loai;
            this.NgayDangKy =nd.NgayDangKy;
            this.HRMOid= nd.HRMOid;
            this.TenDayDu= nd.TenDayDu;
            this.IsToChuc =nd.IsToChuc;
        }

        /// <summary>
        /// Forwards the defaults flag to the Entity base constructor and leaves every user field
        /// unset.
        /// </summary>
        public LichSuNguoiDung(bool defaults)
           : base(defaults)
        {
        }
    }
}
