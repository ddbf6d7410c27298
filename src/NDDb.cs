/*
 * A Db subclass whose only constructor passes null to the base constructor.
 */
using System.Data.Common;

namespace QUADARIO.KhachHang
{
    public class NDDb : Db
    {
        public NDDb()
            : base(null)
        { }
    }
}
