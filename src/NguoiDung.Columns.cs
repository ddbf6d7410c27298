/*
 * Holds one user or client record as a plain property bag in which every member is an
 * auto-property with no validation, so fields can be set in any order and to any value. Value-type
 * fields are nullable, so null means "not set" rather than zero or false.
 */
namespace QUADARIO.KhachHang
{
    #region Using Directives
    using System;
    #endregion

    public partial class NguoiDung : Entity<NguoiDung>
    {
        /// <summary>
        /// Passes the defaults flag unchanged to the Entity&lt;NguoiDung&gt; base constructor and
        /// sets no property itself.
        /// </summary>
        public NguoiDung(bool defaults)
            : base(defaults)
        {
        }

        /// <summary>
        /// Id is nullable, so callers must handle null instead of assuming zero.
        /// </summary>
        public System.Nullable<int> Id { get; set; }
        public System.Nullable<int> DonViId { get; set; }
        public string TenDangNhap { get; set; }
        public string MatKhau { get; set; }
        public string Photo { get; set; }
        public string HoVaTenDem { get; set; }
        public string HocHamHocViVietTat { get; set; }
        public string SoDT { get; set; }
        public string Ten { get; set; }
        /// <summary>
        /// The NDD_-prefixed fields repeat the holder's name, birth date, gender, nationality and
        /// address fields for a second person; each pair is stored separately, and nothing here
        /// copies or compares them.
        /// </summary>
        public string NDD_Ten { get; set; }
        public string Email { get; set; }
        public System.Nullable<DateTime> NgaySinh { get; set; }
        /// <summary>
        /// NamSinh is a string kept apart from the NgaySinh date, so the two can disagree.
        /// </summary>
        public string NamSinh { get; set; }
        public System.Nullable<DateTime> NDD_NgaySinh { get; set; }
        public System.Nullable<int> NguoiQuanLyId { get; set; }
        public System.Nullable<bool> KhongChoDangNhap { get; set; }
        public System.Nullable<bool> KhongChoDoiMatKhau { get; set; }
        public System.Nullable<bool> DoiMatKhauKhiDangNhapLanDau { get; set; }
        public System.Nullable<bool> MatKhauKhongHetHan { get; set; }
        public System.Nullable<DateTime> NgayDangNhapCuoiCung { get; set; }
        public System.Nullable<bool> DangNhapLanDau { get; set; }
        public System.Nullable<bool> DangOnline { get; set; }
        public System.Nullable<bool> GioiTinh { get; set; }
        public System.Nullable<bool> NDD_GioiTinh { get; set; }
        public string SoCMND { get; set; }
        public System.Nullable<DateTime> NgayCapCMND { get; set; }
        public string NoiCapCMND { get; set; }
        public string QuocTich { get; set; }
        public string NDD_QuocTich { get; set; }
        /// <summary>
        /// TinhThanh, QuanHuyen and PhuongXa hold integer codes, while DiaChi holds free text;
        /// nothing here checks that the codes belong together.
        /// </summary>
        public System.Nullable<int> TinhThanh { get; set; }
        public System.Nullable<int> NDD_TinhThanh { get; set; }
        public System.Nullable<int> QuanHuyen { get; set; }
        public System.Nullable<int> NDD_QuanHuyen { get; set; }
        public System.Nullable<int> PhuongXa { get; set; }
        public System.Nullable<int> NDD_PhuongXa { get; set; }
        public string DiaChi { get; set; }
        public string NDD_DiaChi { get; set; }
        public string NguyenQuan { get; set; }
        public string SoDKKD { get; set; }
        public string SoQuyetDinhThanhLap { get; set; }
        public System.Nullable<DateTime> NgayCapQuyetDinh { get; set; }
        public string MaSoThue { get; set; }
        public string SoFax { get; set; }
        public string Website { get; set; }
        /// <summary>
        /// Because DaXoa is a nullable bool, it has three states, and a test such as DaXoa == true
        /// treats null the same as false.
        /// </summary>
        public System.Nullable<bool> DaXoa { get; set; }
        public string Loai { get; set; }
        public System.Nullable<DateTime> NgayDangKy { get; set; }
        public System.Nullable<Guid> HRMOid { get; set; }
        public string TenDayDu { get; set; }
        public System.Nullable<bool> IsToChuc { get; set; }
        public string MaNguoiDung { get; set; }
        public string GhiChu { get; set; }
        public string MaSinhVien { get; set; }
        public string MaKhoaHoc { get; set; }
        public string MaKhoaHocGoc { get; set; }
        public string MaNganhHoc { get; set; }
        public string MaLop { get; set; }
        public string TinhTrangSinhVien { get; set; }
        public string MaKhoa { get; set; }
        public string TenKhoa { get; set; }
        /// <summary>
        /// NgayCapCMNDStr is a string independent of NgayCapCMND, and no code here keeps them in
        /// step.
        /// </summary>
        public string NgayCapCMNDStr { get; set; }
        public System.Nullable<DateTime> CreatedOn { get; set; }
        public string DonViCongTac { get; set; }
        public string MaNhanVien { get; set; }
        public string ChucVu { get; set; }
        public string ChucDanh { get; set; }
        public string TrinhDoChuyenMon { get; set; }
        public string GraduateLevelID { get; set; }
        public string StudyTypeID { get; set; }
    }
}
