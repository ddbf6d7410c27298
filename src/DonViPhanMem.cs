/*
 * Record linking a DonViId to an AppId with a creation time. One partial part holds the
 * properties; the other derives from Entity and passes the defaults flag through to the base
 * constructor.
 */
using System;

namespace QUADARIO.KhachHang
{
    // Entity property definations
    public partial class DonViPhanMem
    {
        public int? Id { get; set; }
        public int? DonViId { get; set; }
        public int? AppId { get; set; }
        public DateTime? CreatedOn { get; set; }
    }

    // Entity metadata and validation rules
    public partial class DonViPhanMem : Entity<DonViPhanMem>
    {
        public DonViPhanMem()
        {
        }
        public DonViPhanMem(bool defaults)
           : base(defaults)
        {
        }
    }
}
