/*
 * UnitOfWork bound to a new NDDb instance on each construction.
 */
namespace QUADARIO.KhachHang
{
	public class NDUnitOfWork:UnitOfWork
	{
		public NDUnitOfWork() : base(new NDDb()) {}
	}
}
