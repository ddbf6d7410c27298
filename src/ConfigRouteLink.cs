/*
 * Entity record holding AppName, AppLink, AppApiLink and an IsSystem flag; its bool constructor
 * passes the flag to the base constructor.
 */
using System;
namespace QUADARIO.KhachHang
{
	public class ConfigRouteLink:Entity<ConfigRouteLink>
	{
		public ConfigRouteLink() : base() {}
		public ConfigRouteLink(bool defaults) : base(defaults) {}
		public int?     Id { get; set;}
		public string   AppName { get; set;}
		public string   AppLink { get; set;}
		public string   AppApiLink { get; set;}
		public bool     IsSystem { get; set;}
		public DateTime? CreatedOn { get; set;}
	}
}
