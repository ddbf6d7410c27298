/*
 * Maps rows of dbo.Error, keyed by Id, onto an entity holding the details of a logged exception
 * and the request it occurred in; the attributes name the table, columns and key column that
 * Entity works with.
 */
using System;

namespace QUADARIO.KhachHang
{
    [TableNames("dbo.Error")]
    [ColumnNames("Id", "UserId", "Exception", "Message", "Everything", "IpAddress", "UserAgent", "PathAndQuery", "HttpReferer", "CreatedOn")]
    [TableIds(IdKey = "Id")]
    public class Error : Entity<Error>
    {
        public Error() { }
        public Error(bool defaults) : base(defaults) { }


        public int? Id { get; set; }
        public string UserId { get; set; }
        public string Exception { get; set; }
        public string Message { get; set; }
        public string Everything { get; set; }
        public string IpAddress { get; set; }
        public string UserAgent { get; set; }
        public string PathAndQuery { get; set; }
        public string HttpReferer { get; set; }
        public DateTime? CreatedOn { get; set; }
    }
}
