/*
 * Extends a user entity with password-change flags, related-list payloads and a department id and
 * name, and adds a list of message recipients and a diacritic-stripping helper. Insert, Update and
 * Delete each do their writes inside one NDUnitOfWork, along with a history row tagged "Thêm",
 * "Sửa" or "Xóa". Insert hashes the password with AsEncodeMD5, writes the user, then reads this.Id
 * to key the permission-group links, work-group links and employee rows. Update either resets the
 * password or checks the old one against the stored hash. It then rebuilds each link set whose
 * list is supplied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Lucene.Net;
using System.Linq.Expressions;
using System.Data.Common;
using System.Runtime.Caching;

namespace QUADARIO.KhachHang
{
    public partial class NguoiDung : Entity<NguoiDung>
    {
        public NguoiDung()
        {
            // Explicitly false, so Update skips the old-password check unless a caller opts in.
            UpdatePasss = false; 
        }
        /// <summary>
        /// Read by Update only when ResetPassword is false; it then requires MatKhauCu to match the
        /// stored hash before MatKhauMoi replaces it.
        /// </summary>
        public bool UpdatePasss { get; set; } 
        /// <summary>
        /// Takes precedence over UpdatePasss in Update; in the reset branch the link lists below
        /// are not rewritten.
        /// </summary>
        public bool ResetPassword { get; set; }
        /// <summary>
        /// Plain text; only its AsEncodeMD5 hash is compared with the stored MatKhau.
        /// </summary>
        public string MatKhauCu { get; set; }
        /// <summary>
        /// Plain text; Update hashes it before it becomes MatKhau.
        /// </summary>
        public string MatKhauMoi { get; set; }

        /// <summary>
        /// When non-null, Insert adds one link row per group, and Update deletes the user's
        /// existing links and recreates them. An empty list therefore clears all links on Update.
        /// </summary>
        public System.Collections.Generic.List<QUADARIO.KhachHang.NhomLamViec> DanhSachNhomLamViecCuaNguoiDung { get; set; }
        public System.Collections.Generic.List<QUADARIO.KhachHang.NguoiDungThamGiaNhom> DanhSachNguoiThamGiaNhomCuaNguoiDung { get; set; }
        public System.Collections.Generic.List<QUADARIO.KhachHang.NhomQuyen> DanhSachNhomQuyenCuaNguoiDung { get; set; }
        public System.Collections.Generic.List<QUADARIO.KhachHang.NguoiDungThuocNhomQuyen> DanhSachNguoiDungThuocNhomQuyenCuaNguoiDung { get; set; }
        /// <summary>
        /// Unlike the two group lists, Update rewrites employee rows only when this list has at
        /// least one item, so an empty list leaves existing rows in place.
        /// </summary>
        public System.Collections.Generic.List<QUADARIO.KhachHang.NhanVien> DanhSachThongTinNhanVienCuaNguoiDung { get; set; } 
        public string TenPhongBan { get; set; }
        public Int32 PhongBanId { get; set; }
        
        /// <summary>
        /// Builds a new account whose login name is the email and whose password is the default
        /// "123456" in plain text; Insert hashes it. The flags ask for a password change at first
        /// login.
        /// </summary>
        public NguoiDung(string email, string ten, string ho, string sdt, string hochamhocvi)
        {
            this.Email = email;
            this.Ten = ten;
            this.HoVaTenDem = ho;
            this.SoDT = sdt;
            this.HocHamHocViVietTat = hochamhocvi;
            this.MatKhau = "123456";
            this.TenDangNhap = email; 
            this.KhongChoDangNhap = false;
            this.DoiMatKhauKhiDangNhapLanDau = true;
            this.MatKhauKhongHetHan = true;
            this.DangNhapLanDau = true;
            this.KhongChoDoiMatKhau = false;
        }
        /// <summary>
        /// Returns users first, then departments if isDepartment, then work groups if isGroup, each
        /// tagged by TenLoai. For example, with four users (one of them the caller), two
        /// departments and isGroup false, the list holds three user entries followed by two
        /// department entries.
        /// </summary>
        public static IEnumerable<NguoiPhongBanNhomNhan> LayDanhSachNguoiDungPhongBanNhomLamViec(string EmailNguoiDangNhap, bool isDepartment, bool isGroup)
        {
            List<NguoiPhongBanNhomNhan> NguoiPhongBanNhomNhans = new List<NguoiPhongBanNhomNhan>();
            // A null caller email becomes "" so the parameterised filter still binds a value and
            // every user with a different email is kept.
            List<QUADARIO.KhachHang.NguoiDung> NguoiDungs = KhachHangContext.NguoiDungs.All(where: "Email != @0", args: EmailNguoiDangNhap ?? "").ToList();
            foreach (var NguoiDung in NguoiDungs)
            {
                NguoiPhongBanNhomNhan NguoiPhongBanNhomNhan = new NguoiPhongBanNhomNhan();
                // Id.Value throws if a loaded row has no Id.
                NguoiPhongBanNhomNhan.Id = NguoiDung.Id.Value;
                // Full name joins HoVaTenDem and Ten with one space, so an empty HoVaTenDem leaves
                // a leading space.
                NguoiPhongBanNhomNhan.Ten = NguoiDung.HoVaTenDem + " " + NguoiDung.Ten;
                NguoiPhongBanNhomNhan.Email = NguoiDung.Email;
                NguoiPhongBanNhomNhan.TenLoai = "NGƯỜI DÙNG";
                NguoiPhongBanNhomNhans.Add(NguoiPhongBanNhomNhan);
            }
            if (isDepartment)
            {
                List<QUADARIO.KhachHang.PhongBan> PhongBans = KhachHangContext.PhongBans.All().ToList();
                foreach (var PhongBan in PhongBans)
                {
                    NguoiPhongBanNhomNhan phongban = new NguoiPhongBanNhomNhan();
                    phongban.Id = PhongBan.Id.Value;
                    phongban.Ten = PhongBan.Ten;
                    // Departments without an email get the placeholder "chuaco"; work groups
                    // always get it.
                    if (PhongBan.Email != null)
                        phongban.Email = PhongBan.Email;
                    else
                        phongban.Email = "chuaco";
                    phongban.TenLoai = "PHÒNG BAN";
                    NguoiPhongBanNhomNhans.Add(phongban);
                }
            }
            if (isGroup)
            {
                List<QUADARIO.KhachHang.NhomLamViec> NhomLamViecs = KhachHangContext.NhomLamViecs.All().ToList();
                foreach (var NhomLamViec in NhomLamViecs)
                {
                    NguoiPhongBanNhomNhan nhom = new NguoiPhongBanNhomNhan();
                    nhom.Id = NhomLamViec.Id.Value;
                    nhom.Ten = NhomLamViec.Ten;
                    nhom.Email = "chuaco";
                    nhom.TenLoai = "NHÓM LÀM VIỆC";
                    NguoiPhongBanNhomNhans.Add(nhom);
                }
            }
            return NguoiPhongBanNhomNhans;
        }

        /// <summary>
        /// Writes the user and its related rows in one unit of work and returns the Id that the
        /// insert assigned.
        /// </summary>
        public override int Insert()
        {
            using (var ut = new NDUnitOfWork())
            {
                try
                {
                    // MatKhau is replaced by its hash on this instance before it is written.
                    this.MatKhau = this.MatKhau.AsEncodeMD5();
                    // Only accounts whose Loai is "khachhang" get a registration time.
                    if (this.Loai == "khachhang")
                    {
                        this.NgayDangKy = DateTime.Now;
                    }
                    // The user must be inserted before the loops below, since each link row copies
                    // this.Id.
                    ut.Insert<QUADARIO.KhachHang.NguoiDung>(this);
                    if (DanhSachNhomQuyenCuaNguoiDung != null)
                    {
                        foreach (var ds in DanhSachNhomQuyenCuaNguoiDung)
                        {
                            QUADARIO.KhachHang.NguoiDungThuocNhomQuyen THNQ = new QUADARIO.KhachHang.NguoiDungThuocNhomQuyen();
                            THNQ.NguoiDungId = this.Id;
                            THNQ.NhomQuyenId = ds.Id;
                            ut.Insert<QUADARIO.KhachHang.NguoiDungThuocNhomQuyen>(THNQ);
                        }
                    }
                    if (DanhSachNhomLamViecCuaNguoiDung != null)
                    {
                        foreach (var ds in DanhSachNhomLamViecCuaNguoiDung)
                        {
                            QUADARIO.KhachHang.NguoiDungThamGiaNhom THGN = new QUADARIO.KhachHang.NguoiDungThamGiaNhom();
                            THGN.NguoiDungId = this.Id;
                            THGN.NhomLamViecId = ds.Id;
                            ut.Insert<QUADARIO.KhachHang.NguoiDungThamGiaNhom>(THGN);
                        }
                    }
                    if (DanhSachThongTinNhanVienCuaNguoiDung != null)
                    {
                        foreach (var ds in DanhSachThongTinNhanVienCuaNguoiDung)
                        {
                            // Employee objects from the list are changed in place and inserted as
                            // given, not copied.
                            ds.NguoiDungId = this.Id;
                            ut.Insert<QUADARIO.KhachHang.NhanVien>(ds);
                        }
                    }
                    // The history row is built from this instance after all related rows are
                    // queued, and Complete follows it.
                    QUADARIO.KhachHang.LichSuNguoiDung lsND = new QUADARIO.KhachHang.LichSuNguoiDung(this);
                    lsND.NguoiDungId = this.Id;
                    lsND.ThucHien = "Thêm";
                    ut.Insert<QUADARIO.KhachHang.LichSuNguoiDung>(lsND);
                    ut.Complete();
                }
                catch (BusinessLayerException bex)
                {
                    throw (bex);
                }
                catch (Exception err)
                {
                    throw (err);
                }
                finally
                {
                    ut.Dispose();
                }
                return this.Id.Value;
            }
        }
        /// <summary>
        /// The history row is queued first. The stored record is then loaded to check the old
        /// password, and one of two branches runs: a password reset, or a field update that also
        /// rebuilds the link lists.
        /// </summary>
        public override void Update()
        {
            using (var ut = new NDUnitOfWork())
            {
                try
                {
                    QUADARIO.KhachHang.LichSuNguoiDung lsND = new QUADARIO.KhachHang.LichSuNguoiDung(this);
                    lsND.NguoiDungId = this.Id;
                    lsND.ThucHien = "Sửa";
                    ut.Insert<QUADARIO.KhachHang.LichSuNguoiDung>(lsND);
                    // Reset password
                    var nguoiDungHienTai = KhachHangContext.NguoiDungs.Single(Id);
                    if (this.ResetPassword)
                    {
                        // A reset with no new password falls back to the hashed default "123456".
                        if (MatKhauMoi != null)
                        {
                            this.MatKhau = this.MatKhauMoi.AsEncodeMD5();
                        }
                        else
                        {
                            this.MatKhau = "123456".AsEncodeMD5();
                        }
                        ut.Update<QUADARIO.KhachHang.NguoiDung>(this);
                    }
                    else
                    {
                        // Change password
                        if (this.UpdatePasss)
                        {
                            // On a mismatch the BusinessLayerException keyed "MatKhauCu" stops the
                            // method before ut.Complete, and no field or link change follows. If
                            // the flag is false, MatKhau is written exactly as it stands on this
                            // instance.
                            if (MatKhauCu.AsEncodeMD5() == nguoiDungHienTai.MatKhau) this.MatKhau = this.MatKhauMoi.AsEncodeMD5();
                            else throw new BusinessLayerException("MatKhauCu", "Mật khẩu cũ không đúng");
                        }
                        ut.Update<QUADARIO.KhachHang.NguoiDung>(this);
                        if (this.DanhSachNhomQuyenCuaNguoiDung != null)
                        {
                            // Existing rows are removed through each entity's own Delete; the
                            // replacements are then inserted through ut.
                            var nguoidungthuocnhomquyen = KhachHangContext.NguoiDungThuocNhomQuyens.All(where: "NguoiDungId=@0", args: this.Id).ToList();
                            foreach (QUADARIO.KhachHang.NguoiDungThuocNhomQuyen ds in nguoidungthuocnhomquyen)
                            {
                                ds.Delete();
                            }
                            foreach (var ds in DanhSachNhomQuyenCuaNguoiDung)
                            {
                                QUADARIO.KhachHang.NguoiDungThuocNhomQuyen THNQ = new QUADARIO.KhachHang.NguoiDungThuocNhomQuyen();
                                THNQ.NguoiDungId = this.Id;
                                THNQ.NhomQuyenId = ds.Id;
                                ut.Insert<QUADARIO.KhachHang.NguoiDungThuocNhomQuyen>(THNQ);
                            }
                        }
                        if (this.DanhSachNhomLamViecCuaNguoiDung != null)
                        {
                            var nguoidungthamgianhom = KhachHangContext.NguoiDungThamGiaNhoms.All(where: "NguoiDungId=@0", args: this.Id).ToList();
                            foreach (QUADARIO.KhachHang.NguoiDungThamGiaNhom ds in nguoidungthamgianhom)
                            {
                                ds.Delete();
                            }
                            foreach (var ds in DanhSachNhomLamViecCuaNguoiDung)
                            {
                                QUADARIO.KhachHang.NguoiDungThamGiaNhom THGN = new QUADARIO.KhachHang.NguoiDungThamGiaNhom();
                                THGN.NguoiDungId = this.Id;
                                THGN.NhomLamViecId = ds.Id;
                                ut.Insert<QUADARIO.KhachHang.NguoiDungThamGiaNhom>(THGN);
                            }
                        }
                        if (DanhSachThongTinNhanVienCuaNguoiDung != null && DanhSachThongTinNhanVienCuaNguoiDung.Count > 0)
                        {
                            var NhanViens = KhachHangContext.NhanViens.All(where: "NguoiDungId=@0", args: this.Id).ToList();
                            foreach (QUADARIO.KhachHang.NhanVien ds1 in NhanViens)
                            {
                                ds1.Delete();
                            }
                            foreach (var ds1 in DanhSachThongTinNhanVienCuaNguoiDung)
                            {
                                // Each replacement employee row takes the user's DonViId as its
                                // unit before insert.
                                ds1.ThuocDonViId = this.DonViId;
                                ds1.NguoiDungId = this.Id;
                                ut.Insert<QUADARIO.KhachHang.NhanVien>(ds1);
                            }
                        }
                    }
                    ut.Complete();
                }
                catch (BusinessLayerException bex)
                {
                    throw (bex);
                }
                catch (Exception err)
                {
                    throw (err);
                }
                finally
                {
                    ut.Dispose();
                }
            }
        }
        /// <summary>
        /// Queues a "Xóa" history row built from this instance, then the delete of the user, then
        /// completes the unit.
        /// </summary>
        public override void Delete()
        {
            using (var ut = new NDUnitOfWork())
            {
                try
                {
                    QUADARIO.KhachHang.LichSuNguoiDung lsND = new QUADARIO.KhachHang.LichSuNguoiDung(this);
                    lsND.NguoiDungId = this.Id;
                    lsND.ThucHien = "Xóa";
                    ut.Insert<QUADARIO.KhachHang.LichSuNguoiDung>(lsND);
                    ut.Delete<QUADARIO.KhachHang.NguoiDung>(this);
                    ut.Complete();
                }
                catch (BusinessLayerException bex)
                {
                    throw (bex);
                }
                catch (Exception err)
                {
                    throw (err);
                }
                finally
                {
                    ut.Dispose();
                }
            }
        }
        /// <summary>
        /// FormD normalisation splits accented letters into a base letter plus combining marks,
        /// which the regex removes. The letters đ and Đ do not decompose, so they are mapped to d
        /// and D explicitly; for example, "Đức" becomes "Duc". A null argument throws on Normalize.
        /// </summary>
        public static string convertToUnSign3(string s)
        {
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("\\p{IsCombiningDiacriticalMarks}+");
            return regex.Replace(s.Normalize(System.Text.NormalizationForm.FormD), String.Empty).Replace('\u0111', 'd').Replace('\u0110', 'D');
        }
    }
}
