namespace QUADARIO.KhachHang
{
    /// <summary>
    /// Db class using the MotCuaKhachHang connection string
    /// </summary>
    public class KhachHangDb : Db
    {
        public KhachHangDb() : base("MotCuaKhachHang") { }
    }
}
