/*
 * Runs SQL Server queries against the connection string named "UIS" in configuration and returns
 * each result as a DataTable. Every method opens its own connection and command, loads the whole
 * reader into a table, and disposes both before returning, so no state is shared between calls.
 * Student lookups go either through a parameterized substring search on a view or through a stored
 * procedure that receives the search text as both ID and name.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;


namespace QUADARIO.KhachHang
{
    public static class ADO_UIS
    {
        /// <summary>
        /// Without an argument, this reads up to 10 rows from nguoiDung; any supplied string is
        /// sent as the command text unchanged.
        /// </summary>
        public static DataTable ExcuteQuery(string queryString = "Select Top 10* from nguoiDung")
        {
            var connectionString = ConfigurationManager.ConnectionStrings["UIS"].ConnectionString;
            var dt = new DataTable();
            using (var connection = new System.Data.SqlClient.SqlConnection(connectionString))
            using (var command = connection.CreateCommand())
            {
                try
                {
                    connection.Open();

                    command.CommandText =queryString;

                    using (var reader = command.ExecuteReader())
                    {
                        // Load reads every row before the reader and connection are disposed, so
                        // the returned table stays usable afterwards.
                        dt.Load(reader);
                    }
                    return dt;
                }
                catch (Exception ex)
                {

                    throw ex;
                }
            }

        }

        private static DataTable ExcuteQueryTimKiem(string queryString, string masv)
        {
            var connectionString = ConfigurationManager.ConnectionStrings["UIS"].ConnectionString;
            var dt = new DataTable();
            using (var connection = new System.Data.SqlClient.SqlConnection(connectionString))
            using (var command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = queryString;
                // A null masv is sent as an empty string, giving the pattern '%%', which matches
                // every non-null StudentID or StudentName, so up to 10 rows come back.
                command.Parameters.AddWithValue("@masv", masv ?? string.Empty);
                using (var reader = command.ExecuteReader())
                {
                    dt.Load(reader);
                }
                return dt;
            }
        }


        public static DataTable ExcuteQuerySP(string masv, string queryString = "sp_Onegate_ThongTinSinhVien")
        {
            var connectionString = ConfigurationManager.ConnectionStrings["UIS"].ConnectionString;
            var dt = new DataTable();
            using (var connection = new System.Data.SqlClient.SqlConnection(connectionString))
            using (var command = connection.CreateCommand())
            {
                try
                {
                    connection.Open();
                    // With StoredProcedure, the command text is taken as a procedure name and the
                    // parameters below are bound by name.
                    command.CommandType = CommandType.StoredProcedure;
                    command.CommandText = queryString;
                    // The row limit is fixed at 10, and the same masv goes into both @studId and
                    // @studName.
                    command.Parameters.AddWithValue("@slTake", 10);
                    command.Parameters.AddWithValue("@studId", masv);
                    command.Parameters.AddWithValue("@studName", masv);
                    using (var reader = command.ExecuteReader())
                    {
                        dt.Load(reader);
                    }
                    return dt;
                }
                catch (Exception ex)
                {

                    throw ex;
                }
            }

        }

        public static DataTable GetInfoSinhVien(string masv)
        {

            // The text matches anywhere inside StudentID or StudentName; for example, masv "123"
            // matches StudentID "SV12345". The N prefix keeps the name comparison in Unicode.
            string queryString = "SELECT top 10 DepartmentName,DepartmentID,StudyStatusName,StudentName,IDCard,Gender,BirthDay,PermanentResidence,WardInfo,DistrictName,ProvinceName,CountryName,IssuePlaceIDCard,Email,ContactPersonPhone,StudentID,CourseID,OriginCourseID,OlogyID,ClassStudentID,IssueDateIDCard FROM dbo.vw_psc1_Students WHERE StudentID like '%' + @masv + '%' or StudentName like N'%' + @masv + N'%'";
            return ExcuteQueryTimKiem(queryString, masv);
           

        }
        public static DataTable GetInfoSinhVienSP(string masv)
        {

            // Passes the procedure name explicitly instead of relying on ExcuteQuerySP's default.
            string queryString = "dbo.sp_Onegate_ThongTinSinhVien ";
            return ExcuteQuerySP(masv, queryString);


        }
    }
}
