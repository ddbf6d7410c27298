/*
 * Static entry point that hands out collection objects and forwards raw SQL to one shared database
 * object. Each collection property builds a fresh instance on every read, so two reads of the same
 * property never yield the same object. The six SQL methods pass the statement and its parameters
 * unchanged to a single static KhachHangDb created once during type initialization, and return
 * whatever it returns.
 */
using System.Collections.Generic;
using System.Data;
namespace QUADARIO.KhachHang
{
	public static class KhachHangContext
	{
		/// <summary>
		/// One instance for the whole process, used by all six SQL methods; the collection
		/// properties never pass it to what they construct.
		/// </summary>
		static Db db=new KhachHangDb();
		/// <summary>
		/// A new object per read: keep it in a local when several calls must act on the same
		/// instance.
		/// </summary>
		public static ChucNangs ChucNangs {get{ return new ChucNangs();}}
        public static PhanMems PhanMems {get{ return new PhanMems();}}
        public static DonViPhanMems DonViPhanMems {get{ return new DonViPhanMems();}}
        public static ChucVus ChucVus {get{ return new ChucVus();}}
        public static DoiTuongDuocPhanQuyens DoiTuongDuocPhanQuyens {get{ return new DoiTuongDuocPhanQuyens();}}
        public static NguoiDungs NguoiDungs {get{ return new NguoiDungs();}}
        public static NhanViens NhanViens {get{ return new NhanViens();}}
        public static NguoiDungThamGiaNhoms NguoiDungThamGiaNhoms {get{ return new NguoiDungThamGiaNhoms();}}
        public static NguoiDungThuocNhomQuyens NguoiDungThuocNhomQuyens {get{ return new NguoiDungThuocNhomQuyens();}}
        public static NhomLamViecs NhomLamViecs {get{ return new NhomLamViecs();}}
        public static NhomQuyens NhomQuyens {get{ return new NhomQuyens();}}
        public static PhanQuyens PhanQuyens {get{ return new PhanQuyens();}}
        public static PhongBans PhongBans {get{ return new PhongBans();}}
        public static Errors Errors {get{ return new Errors();}}
        public static Menus Menus {get{ return new Menus();}}
        public static DonViHanhChinhs DonViHanhChinhs {get{ return new DonViHanhChinhs();}}
        public static RefreshTokens RefreshTokens {get{ return new RefreshTokens();}}
        public static Clients Clients {get{ return new Clients();}}
        public static ConfigRouteLinks ConfigRouteLinks {get{ return new ConfigRouteLinks();}}
        public static CauHinhChungs CauHinhChungs { get { return new CauHinhChungs(); } }
        public static DanhSachNgayNghis DanhSachNgayNghis { get { return new DanhSachNgayNghis(); } }

        /// <summary>
        /// Returns nothing; the statement and parms go to db.Execute exactly as passed.
        /// </summary>
        public static void Execute(string sql,params object[] parms)
        {
             db.Execute(sql,parms);
        }
        
        public static IEnumerable<dynamic> Query(string sql,params object[] parms)
        {
            return db.Query(sql,parms);
        }
        
        public static dynamic Scalar(string sql,params object[] parms)
        {
            return db.Scalar(sql,parms);
        }

        /// <summary>
        /// The three data methods differ only in which Db method they call, and each returns that
        /// result unaltered.
        /// </summary>
        public static DataSet GetDataSet(string sql, params object[] parms)
        {
            return db.GetDataSet(sql, parms);
        }

        public static DataTable GetDataTable(string sql, params object[] parms)
        {
            return db.GetDataTable(sql, parms);
        }

        public static DataRow GetDataRow(string sql, params object[] parms)
        {
            return db.GetDataRow(sql, parms);
        }
    }
}
