/*
 * Entity for the Client table: an integer key Id and CreatedOn.
 */
using System;
namespace QUADARIO.KhachHang
{
	public class Client:Entity<Client>
	{
		public Client() : base() {}
		public Client(bool defaults) : base(defaults) {}
		public int?     Id { get; set;}
		public DateTime? CreatedOn { get; set;}
	}
}
