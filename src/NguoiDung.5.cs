using System.Web;
using Newtonsoft.Json;
using System.Dynamic;
using LinqToDB;
using LinqToDB.Mapping;
using LinqToDB.Configuration;
using System.Data.SqlClient;
namespace QUADARIO.KhachHang
{
    public partial class NguoiDung
    {
    }
}
