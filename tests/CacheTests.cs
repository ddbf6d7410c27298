/*
 * Checks that SecurityCache keeps handing back the list instances it first read, even after rows
 * are added with plain SQL, until Clear is called. Clear with the key PhongBanKey reloads only
 * PhongBans, while Clear with no key reloads every list.
 */
using System.Linq;
using Xunit;

namespace QUADARIO.KhachHang.Tests
{
    public class CacheTests : DbTest
    {
        [Fact]
        public void Lists_AreReadOnce_AndAgainAfterClear()
        {
            AddPhongBan("Root", null, null);
            AddPhongBan("Sở A", "donvi", 1);
            AddNguoiDung("an@example.vn", "Nguyễn", "An", 2);
            new DonViHanhChinh { Ten = "Tỉnh A" }.Insert();
            // All five lists are read before the plain inserts, so the Assert.Same checks below
            // compare with this first load.
            var phongBans = SecurityCache.PhongBans;
            var dicPhongBans = SecurityCache.DicPhongBans;
            var nguoiDungs = SecurityCache.NguoiDungs;
            var donViHanhChinhs = SecurityCache.DonViHanhChinhs;
            var listPhongBans = SecurityCache.ListPhongBans;
            Assert.Equal("Sở A", phongBans.Single().Ten);
            Assert.Equal("Sở A", dicPhongBans[2].Ten);
            Assert.Equal("an@example.vn", nguoiDungs.Values.Single().Email);

            KhachHangContext.Execute("INSERT INTO PhongBan (Ten) VALUES (@0)", "Sở B");
            KhachHangContext.Execute("INSERT INTO NguoiDung (Email) VALUES (@0)", "binh@example.vn");
            KhachHangContext.Execute("INSERT INTO DonViHanhChinh (Ten) VALUES (@0)", "Tỉnh B");
            Assert.Same(phongBans, SecurityCache.PhongBans);
            Assert.Same(dicPhongBans, SecurityCache.DicPhongBans);
            Assert.Same(nguoiDungs, SecurityCache.NguoiDungs);
            Assert.Same(donViHanhChinhs, SecurityCache.DonViHanhChinhs);
            Assert.Same(listPhongBans, SecurityCache.ListPhongBans);

            // PhongBans now lists Sở B from the plain insert, yet DicPhongBans is still the old
            // instance.
            SecurityCache.Clear("PhongBanKey");
            Assert.Equal(new[] { "Sở A", "Sở B" }, SecurityCache.PhongBans.Select(p => p.Ten));
            Assert.Same(dicPhongBans, SecurityCache.DicPhongBans);

            // Each count of 2 includes a row added by plain SQL, and the PhongBan lists hold two
            // of three rows, leaving out Root (Id 1) as PhongBans did above.
            SecurityCache.Clear();
            Assert.Equal(2, SecurityCache.DicPhongBans.Count);
            Assert.Equal(2, SecurityCache.NguoiDungs.Count);
            Assert.Equal(2, SecurityCache.DonViHanhChinhs.Count);
            Assert.Equal(2, SecurityCache.ListPhongBans.Count);
        }
    }
}
