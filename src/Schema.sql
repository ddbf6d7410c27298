-- The schema of QUADARIO.KhachHang for SQL Server: one table per entity, in its plainest form.
-- Load it once into an empty database (KhachHangContext.Execute runs it as one batch).

CREATE TABLE CauHinhChung (
    Id int IDENTITY(1,1) CONSTRAINT PK_CauHinhChung PRIMARY KEY,
    Loai nvarchar(255),
    DonViId int,
    GiaTri nvarchar(255),
    TenApp nvarchar(255),
    CreatedOn datetime DEFAULT (getdate())
);
CREATE TABLE ChucNang (
    Id int IDENTITY(1,1) CONSTRAINT PK_ChucNang PRIMARY KEY,
    Ten nvarchar(255),
    ControllerName nvarchar(255),
    ActionName nvarchar(255),
    MoTa nvarchar(max),
    DoiTuongDuocPhanQuyenId nvarchar(255),
    CreatedOn datetime DEFAULT (getdate())
);
CREATE TABLE ChucVu (
    Id int IDENTITY(1,1) CONSTRAINT PK_ChucVu PRIMARY KEY,
    Ten nvarchar(255),
    ThuocDonViId int,
    HRMOid uniqueidentifier,
    CreatedOn datetime DEFAULT (getdate())
);
CREATE TABLE Client (
    Id int IDENTITY(1,1) CONSTRAINT PK_Client PRIMARY KEY,
    CreatedOn datetime DEFAULT (getdate())
);
CREATE TABLE ConfigRouteLink (
    Id int IDENTITY(1,1) CONSTRAINT PK_ConfigRouteLink PRIMARY KEY,
    AppName nvarchar(255),
    AppLink nvarchar(255),
    AppApiLink nvarchar(255),
    IsSystem bit,
    CreatedOn datetime DEFAULT (getdate())
);
CREATE TABLE DanhSachNgayNghi (
    Id int IDENTITY(1,1) CONSTRAINT PK_DanhSachNgayNghi PRIMARY KEY,
    TenKyNghi nvarchar(255),
    ThoiGianBatDau datetime,
    ThoiGianKetThuc datetime,
    DonViId int,
    CreatedOn datetime DEFAULT (getdate())
);
CREATE TABLE DoiTuongDuocPhanQuyen (
    Id int IDENTITY(1,1) CONSTRAINT PK_DoiTuongDuocPhanQuyen PRIMARY KEY,
    Ten nvarchar(255),
    IdTuCap nvarchar(255),
    MoTa nvarchar(max),
    CreatedOn datetime DEFAULT (getdate())
);
CREATE TABLE DonViHanhChinh (
    Id int IDENTITY(1,1) CONSTRAINT PK_DonViHanhChinh PRIMARY KEY,
    Ten nvarchar(255),
    ThuTu int,
    ChaId int,
    Cap nvarchar(255),
    MaQuyDinh nvarchar(255),
    CreatedOn datetime DEFAULT (getdate())
);
CREATE TABLE DonViPhanMem (
    Id int IDENTITY(1,1) CONSTRAINT PK_DonViPhanMem PRIMARY KEY,
    DonViId int,
    AppId int,
    CreatedOn datetime DEFAULT (getdate())
);
CREATE TABLE Error (
    Id int IDENTITY(1,1) CONSTRAINT PK_Error PRIMARY KEY,
    UserId nvarchar(255),
    Exception nvarchar(max),
    Message nvarchar(max),
    Everything nvarchar(max),
    IpAddress nvarchar(255),
    UserAgent nvarchar(max),
    PathAndQuery nvarchar(max),
    HttpReferer nvarchar(max),
    CreatedOn datetime DEFAULT (getdate())
);
CREATE TABLE LichSuNguoiDung (
    Id int IDENTITY(1,1) CONSTRAINT PK_LichSuNguoiDung PRIMARY KEY,
    NguoiDungId int,
    DonViId int,
    TenDangNhap nvarchar(255),
    MatKhau nvarchar(255),
    Photo nvarchar(255),
    HoVaTenDem nvarchar(255),
    HocHamHocViVietTat nvarchar(255),
    SoDT nvarchar(255),
    Ten nvarchar(255),
    NDD_Ten nvarchar(255),
    Email nvarchar(255),
    NgaySinh datetime,
    NDD_NgaySinh datetime,
    NguoiQuanLyId int,
    KhongChoDangNhap bit,
    KhongChoDoiMatKhau bit,
    DoiMatKhauKhiDangNhapLanDau bit,
    MatKhauKhongHetHan bit,
    NgayDangNhapCuoiCung datetime,
    DangNhapLanDau bit,
    DangOnline bit,
    GioiTinh bit,
    NDD_GioiTinh bit,
    SoCMND nvarchar(255),
    NgayCapCMND datetime,
    NoiCapCMND nvarchar(255),
    QuocTich nvarchar(255),
    NDD_QuocTich nvarchar(255),
    TinhThanh int,
    NDD_TinhThanh int,
    QuanHuyen int,
    NDD_QuanHuyen int,
    PhuongXa int,
    NDD_PhuongXa int,
    DiaChi nvarchar(255),
    NDD_DiaChi nvarchar(255),
    NguyenQuan nvarchar(255),
    SoDKKD nvarchar(255),
    SoQuyetDinhThanhLap nvarchar(255),
    NgayCapQuyetDinh datetime,
    MaSoThue nvarchar(255),
    SoFax nvarchar(255),
    Website nvarchar(255),
    DaXoa bit,
    Loai nvarchar(255),
    NgayDangKy datetime,
    HRMOid uniqueidentifier,
    TenDayDu nvarchar(255),
    IsToChuc bit,
    ThucHien nvarchar(255),
    CreatedOn datetime DEFAULT (getdate())
);
CREATE TABLE Menu (
    Id int IDENTITY(1,1) CONSTRAINT PK_Menu PRIMARY KEY,
    Ten nvarchar(255),
    DuongDan nvarchar(255),
    Href nvarchar(255),
    An bit,
    MenuChaId int,
    ThuTu int,
    TenIcon nvarchar(255),
    CreatedOn datetime DEFAULT (getdate())
);
CREATE TABLE NguoiDung (
    Id int IDENTITY(1,1) CONSTRAINT PK_NguoiDung PRIMARY KEY,
    DonViId int,
    TenDangNhap nvarchar(255),
    MatKhau nvarchar(255),
    Photo nvarchar(255),
    HoVaTenDem nvarchar(255),
    HocHamHocViVietTat nvarchar(255),
    SoDT nvarchar(255),
    Ten nvarchar(255),
    NDD_Ten nvarchar(255),
    Email nvarchar(255),
    NgaySinh datetime,
    NamSinh nvarchar(255),
    NDD_NgaySinh datetime,
    NguoiQuanLyId int,
    KhongChoDangNhap bit,
    KhongChoDoiMatKhau bit,
    DoiMatKhauKhiDangNhapLanDau bit,
    MatKhauKhongHetHan bit,
    NgayDangNhapCuoiCung datetime,
    DangNhapLanDau bit,
    DangOnline bit,
    GioiTinh bit,
    NDD_GioiTinh bit,
    SoCMND nvarchar(255),
    NgayCapCMND datetime,
    NoiCapCMND nvarchar(255),
    QuocTich nvarchar(255),
    NDD_QuocTich nvarchar(255),
    TinhThanh int,
    NDD_TinhThanh int,
    QuanHuyen int,
    NDD_QuanHuyen int,
    PhuongXa int,
    NDD_PhuongXa int,
    DiaChi nvarchar(255),
    NDD_DiaChi nvarchar(255),
    NguyenQuan nvarchar(255),
    SoDKKD nvarchar(255),
    SoQuyetDinhThanhLap nvarchar(255),
    NgayCapQuyetDinh datetime,
    MaSoThue nvarchar(255),
    SoFax nvarchar(255),
    Website nvarchar(255),
    DaXoa bit,
    Loai nvarchar(255),
    NgayDangKy datetime,
    HRMOid uniqueidentifier,
    TenDayDu nvarchar(255),
    IsToChuc bit,
    MaNguoiDung nvarchar(255),
    GhiChu nvarchar(max),
    MaSinhVien nvarchar(255),
    MaKhoaHoc nvarchar(255),
    MaKhoaHocGoc nvarchar(255),
    MaNganhHoc nvarchar(255),
    MaLop nvarchar(255),
    TinhTrangSinhVien nvarchar(255),
    MaKhoa nvarchar(255),
    TenKhoa nvarchar(255),
    NgayCapCMNDStr nvarchar(255),
    CreatedOn datetime DEFAULT (getdate()),
    DonViCongTac nvarchar(255),
    MaNhanVien nvarchar(255),
    ChucVu nvarchar(255),
    ChucDanh nvarchar(255),
    TrinhDoChuyenMon nvarchar(255),
    GraduateLevelID nvarchar(255),
    StudyTypeID nvarchar(255)
);
CREATE TABLE NguoiDungThamGiaNhom (
    Id int IDENTITY(1,1) CONSTRAINT PK_NguoiDungThamGiaNhom PRIMARY KEY,
    NguoiDungId int,
    NhomLamViecId int,
    CreatedOn datetime DEFAULT (getdate())
);
CREATE TABLE NguoiDungThuocNhomQuyen (
    Id int IDENTITY(1,1) CONSTRAINT PK_NguoiDungThuocNhomQuyen PRIMARY KEY,
    NguoiDungId int,
    NhomQuyenId int,
    CreatedOn datetime DEFAULT (getdate())
);
CREATE TABLE NhanVien (
    Id int IDENTITY(1,1) CONSTRAINT PK_NhanVien PRIMARY KEY,
    NguoiDungId int,
    PhongBanId int,
    ChucVuId int,
    ChucVuText nvarchar(255),
    ThuocDonViId int,
    LoaiChucVu nvarchar(255),
    ThuTu int,
    HRMHoSoOid uniqueidentifier,
    HRMBoPhanOid uniqueidentifier,
    HRMChucVuOid uniqueidentifier,
    CreatedOn datetime DEFAULT (getdate())
);
CREATE TABLE NhomLamViec (
    Id int IDENTITY(1,1) CONSTRAINT PK_NhomLamViec PRIMARY KEY,
    Ten nvarchar(255),
    ThuocDonViId int,
    AppId int,
    IsSystem bit,
    CreatedOn datetime DEFAULT (getdate())
);
CREATE TABLE NhomQuyen (
    Id int IDENTITY(1,1) CONSTRAINT PK_NhomQuyen PRIMARY KEY,
    Ten nvarchar(255),
    MoTa nvarchar(max),
    IsSystem bit,
    ThuocDonViId int,
    AppId int,
    CreatedOn datetime DEFAULT (getdate())
);
CREATE TABLE PhanMem (
    Id int IDENTITY(1,1) CONSTRAINT PK_PhanMem PRIMARY KEY,
    Ten nvarchar(255),
    Loai nvarchar(255),
    MoTa nvarchar(max),
    ParentId int,
    AppId int,
    CreatedOn datetime DEFAULT (getdate())
);
CREATE TABLE PhanQuyen (
    Id int IDENTITY(1,1) CONSTRAINT PK_PhanQuyen PRIMARY KEY,
    DoiTuongSuDungId int,
    TenDoiTuongSuDung nvarchar(255),
    LoaiDoiTuongSuDung nvarchar(255),
    DoiTuongDuocPhanQuyenId nvarchar(255),
    ChucNangId int,
    TenChucNang nvarchar(255),
    ControllerName nvarchar(255),
    ActionName nvarchar(255),
    ChoPhep bit,
    CreatedOn datetime DEFAULT (getdate())
);
CREATE TABLE PhongBan (
    Id int IDENTITY(1,1) CONSTRAINT PK_PhongBan PRIMARY KEY,
    Ten nvarchar(255),
    MaPhongBan nvarchar(255),
    ThuTu int,
    DiaChi nvarchar(255),
    SoDT nvarchar(255),
    Email nvarchar(255),
    Photo nvarchar(255),
    PhongBanParentId int,
    PhongBanTheoNhomParentId int,
    Loai nvarchar(255),
    ThuocDonViId int,
    CapTiepNhan int,
    SoDTCanBo nvarchar(255),
    SoDTDDCoQuan nvarchar(255),
    EmailCanBo nvarchar(255),
    EmailNguoiDungDauCQ nvarchar(255),
    EmailCCHC1 nvarchar(255),
    EmailCCHC2 nvarchar(255),
    TenDonViSMS nvarchar(255),
    MaBuuDien nvarchar(255),
    IsNhanHSLienThong bit,
    HRMOid uniqueidentifier,
    HRMChaOid uniqueidentifier,
    CreatedOn datetime DEFAULT (getdate())
);
CREATE TABLE RefreshToken (
    Id int IDENTITY(1,1) CONSTRAINT PK_RefreshToken PRIMARY KEY,
    CreatedOn datetime DEFAULT (getdate())
);
CREATE TABLE NhanVienChucVu (
    Id int IDENTITY(1,1) CONSTRAINT PK_NhanVienChucVu PRIMARY KEY,
    PhongBanId int
);

-- The full-text search behind CONTAINS and FREETEXT.
CREATE FULLTEXT CATALOG KhachHangCatalog AS DEFAULT;
CREATE FULLTEXT INDEX ON NguoiDung (TenDayDu, Ten) KEY INDEX PK_NguoiDung;
CREATE FULLTEXT INDEX ON PhongBan (Ten) KEY INDEX PK_PhongBan;
