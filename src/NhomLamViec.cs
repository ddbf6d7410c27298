/*
 * Entity row whose Insert, Update and Delete bypass the base implementations and write through
 * their own NDUnitOfWork. Each one clears the "NhomLamViecKey" cache entry only after Complete
 * returns. Disposal happens through using even when an exception cuts the method short.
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
    public class NhomLamViec : Entity<NhomLamViec>
    {
        public override Int32 Insert()
        {
            using (var unitOfWork = new NDUnitOfWork())
            {
                // A row flagged IsSystem is saved with ThuocDonViId forced to null. This also
                // changes the in-memory object, so the caller sees the cleared value afterwards.
                if (IsSystem)
                    ThuocDonViId = null;
                unitOfWork.Insert(this);
                unitOfWork.Complete();
                SecurityCache.Clear("NhomLamViecKey");
                // Relies on the unit of work having filled Id during Insert or Complete; if Id is
                // still null, reading Value throws InvalidOperationException.
                return Id.Value;
            }
        }

        public override void Update()
        {
            using (var unitOfWork = new NDUnitOfWork())
            {
                // Same rule as Insert, so an update cannot attach a system row to a ThuocDonViId.
                if (IsSystem)
                    ThuocDonViId = null;
                unitOfWork.Update(this);
                unitOfWork.Complete();                
                SecurityCache.Clear("NhomLamViecKey");
            }
        }

        public override void Delete()
        {
            using (var unitOfWork = new NDUnitOfWork())
            {                              
                // Delete does not check IsSystem, so system rows are removed like any other.
                unitOfWork.Delete<NhomLamViec>(this);
                unitOfWork.Complete();
                SecurityCache.Clear("NhomLamViecKey");
            }
        }

        public NhomLamViec() { }

        public NhomLamViec(bool defaults) : base(defaults)
        {
        }

        public Int32? Id { get; set; }
        public string Ten { get; set; }
        public Int32? ThuocDonViId { get; set; }
        public Int32? AppId { get; set; }
        public bool IsSystem { get; set; }
        public DateTime? CreatedOn { get; set; }
    }
}
