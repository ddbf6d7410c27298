
/// <summary>
/// Repository for table:RefreshToken
/// </summary>
namespace QUADARIO.KhachHang
{
    public class RefreshTokens : Repository<RefreshToken>
    {
        public RefreshTokens() { }
    }
}
