/*
 * Entity row that handles its own persistence: Insert, Update and Delete each open an
 * NDUnitOfWork, write, call Complete, then clear the "NhomQuyenKey" cache entry. Readers such as
 * NguoiDungThuocNhomQuyen.NhomQuyen go through SecurityCache, so the clear has to follow a
 * successful Complete for them to see the change.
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
    public class NhomQuyen : Entity<NhomQuyen>
    {
        public NhomQuyen() { }

        public override Int32 Insert()
        {
            using (var unitOfWork = new NDUnitOfWork())
            {
                // System rows never keep a ThuocDonViId, either in the database or on this
                // instance.
                if (IsSystem)
                    ThuocDonViId = null;
                unitOfWork.Insert(this);
                unitOfWork.Complete();
                SecurityCache.Clear("NhomQuyenKey");
                // Id must have been set by the insert, otherwise Value throws.
                return Id.Value;
            }
        }
        public override void Update()
        {
            using (var unitOfWork = new NDUnitOfWork()) 
            {               
                // Nulls ThuocDonViId again so an edit cannot reintroduce it on a system row.
                if (IsSystem)
                    ThuocDonViId = null;
                unitOfWork.Update(this);
                unitOfWork.Complete();               
                SecurityCache.Clear("NhomQuyenKey");
            }
        }
        public override void Delete()
        {
            using (var unitOfWork = new NDUnitOfWork())
            {
                // Removal ignores IsSystem; the only step after it is the cache clear.
                unitOfWork.Delete<NhomQuyen>(this);
                unitOfWork.Complete();                
                SecurityCache.Clear("NhomQuyenKey");
            }
        }
        public NhomQuyen(bool defaults) : base(defaults)
        {
        }

        public Int32? Id { get; set; }
        public string Ten { get; set; }
        public string MoTa { get; set; }
        public bool IsSystem { get; set; }
        public Int32? ThuocDonViId { get; set; }
        public Int32? AppId { get; set; }
        public DateTime? CreatedOn { get; set; }
    }
}
