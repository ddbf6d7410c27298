/*
 * An Entity<RefreshToken> with a nullable Id and CreatedOn, passing both constructors to its base.
 */
using System;
namespace QUADARIO.KhachHang
{
	public class RefreshToken:Entity<RefreshToken>
	{
		public RefreshToken() : base() {}
		public RefreshToken(bool defaults) : base(defaults) {}
		public int?     Id { get; set;}
		public DateTime? CreatedOn { get; set;}
	}
}
