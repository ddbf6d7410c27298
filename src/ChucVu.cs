/*
 * Represents a position record with a name, an owning unit id, an HRM Guid and a creation time,
 * and looks up the positions a user holds through that user's staff records. Insert, Update and
 * Delete each run in a new NDUnitOfWork, call Complete, and then clear the ChucVuKey entry in
 * SecurityCache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;

namespace QUADARIO.KhachHang
{
    public class ChucVu : Entity<ChucVu>
    {
        #region Public Property

        public int? Id { get; set; }

        public string Ten { get; set; }
        
        public int? ThuocDonViId { get; set; }

        public Guid? HRMOid { get; set; }

        public DateTime? CreatedOn { get; set; } 

        #endregion

        #region Public Method

        /// <summary>
        /// Runs two queries: it reads the NhanVien rows whose NguoiDungId matches, then reads the
        /// ChucVu rows whose Id is among those rows' ChucVuId values, joined into an IN filter. A
        /// user with staff rows holding ChucVuId 3 and 7 gets positions 3 and 7.
        /// </summary>
        public static IEnumerable<ChucVu> LayDanhSachChucVuNguoiDung(int? nguoiDungId)
        {
            var listNV = KhachHangContext.NhanViens.All(where: "NguoiDungId=@0", args: nguoiDungId);
            var chucVuIds = listNV.CommaSeparate(t => t.ChucVuId);
            var listChucVu = KhachHangContext.ChucVus.All(where: "Id In (" + chucVuIds + ")");
            return listChucVu;
        }

        public override int Insert()
        {
            using (var uow = new NDUnitOfWork())
            {
                uow.Insert(this);
                uow.Complete();
                SecurityCache.Clear("ChucVuKey");
                // Id is read after Complete, and Value throws if Id is still null at that point.
                return Id.Value;
            }
        }

        public override void Update()
        {
            using (var uow = new NDUnitOfWork())
            {
                uow.Update(this);
                uow.Complete();
                SecurityCache.Clear("ChucVuKey");
            }
        }

        public override void Delete()
        {
            using (var uow = new NDUnitOfWork())
            {
                uow.Delete(this);
                uow.Complete();
                SecurityCache.Clear("ChucVuKey");
            }
        }
        #endregion

        #region Constructor

        public ChucVu()
        {
        }

        public ChucVu(bool defaults)
            : base(defaults)
        {
        }

        #endregion
    }
}
