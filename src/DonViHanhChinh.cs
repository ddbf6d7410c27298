/*
 * Record of one node in a tree of administrative areas, linked through ChaId and ordered by ThuTu.
 * Insert, Update and Delete each run inside their own NDUnitOfWork and clear two security-cache
 * keys only after Complete, so cached lists and trees are rebuilt from the committed data.
 */
using System.Collections.Generic;
using System;
using System.Transactions;
using System.Linq;

namespace QUADARIO.KhachHang
{
    // Entity property definations
    public partial class DonViHanhChinh
    {
        public List<DonViHanhChinh> DanhSachDonViHanhChinh { get; set; }
        public int? Id { get; set; }
        public string Ten { get; set; }
        public int? ThuTu { get; set; }
        public int? ChaId { get; set; }
        public string Cap { get; set; }
        public string MaQuyDinh { get; set; }
        public DateTime? CreatedOn { get; set; }
    }

    // Entity metadata and validation rules
    public partial class DonViHanhChinh : Entity<DonViHanhChinh>
    {
        public DonViHanhChinh()
        {
            // Starts with an empty child list, so code reading it never meets null before a tree
            // is built.
            DanhSachDonViHanhChinh = new List<DonViHanhChinh>();
        }
        public override int Insert()
        {
            using (var uow = new NDUnitOfWork())
            {
                uow.Insert(this);
                uow.Complete();
                SecurityCache.Clear("DonViHanhChinhKey");
                SecurityCache.Clear("DonViHanhChinhTreeKey");
                // The cast relies on Insert having filled Id; it throws InvalidOperationException
                // if Id is still null.
                return (int)this.Id;
            }
        }
        public override void Update()
        {
            using (var uow = new NDUnitOfWork())
            {
                uow.Update(this);
                uow.Complete();
                SecurityCache.Clear("DonViHanhChinhKey");
                SecurityCache.Clear("DonViHanhChinhTreeKey");
            }
        }
        public override void Delete()
        {
            using (var uow = new NDUnitOfWork())
            {
                // Before the delete, each direct child is reattached to this node's own parent in
                // the same unit of work, so no child points at a missing row. For C under B under
                // A, deleting B moves C under A; if ChaId is null, the children become top-level.
                // Deeper descendants keep their current parent.
                List<DonViHanhChinh> lstDonViCon = KhachHangContext.DonViHanhChinhs.All("ChaId =@0", null, 0, this.Id).ToList();
                foreach (var donvicon in lstDonViCon)
                {
                    donvicon.ChaId = ChaId;
                    uow.Update(donvicon);
                }
                uow.Delete(this);
                uow.Complete();
                SecurityCache.Clear("DonViHanhChinhKey");
                SecurityCache.Clear("DonViHanhChinhTreeKey");
            }
        }
        public DonViHanhChinh(bool defaults)
           : base(defaults)
        {
        }
    }
}
