/*
 * Exercises the generic repository and raw SQL helpers against the database. It runs a create,
 * read, update and delete round trip for each listed table, and checks the default-filling
 * constructors and filtered, ordered, limited and paged reads with aggregates. It also covers
 * positional and named parameters, the DbException raised for bad SQL, unit-of-work commit and
 * rollback, and the Error table. RoundTrip asserts counts of 1 and 0, so it relies on each table
 * starting empty.
 */
using System;
using System.Linq;
using Xunit;

namespace QUADARIO.KhachHang.Tests
{
    public class RepositoryTests : DbTest
    {
        static void RoundTrip<T>(Repository<T> repository, T item, Action<T> change, Func<T, object> read) where T : Entity<T>, new()
        {
            // The change is applied to the inserted object and saved, then compared with a fresh
            // load so the check shows the column was written.
            var id = repository.Insert(item);
            Assert.Equal(1, repository.Count());
            change(item);
            repository.Update(item);
            var loaded = repository.Single(id);
            Assert.Equal(read(item), read(loaded));
            repository.Delete(loaded);
            Assert.Equal(0, repository.Count());
        }

        [Fact]
        public void EveryTable_InsertsReadsUpdatesAndDeletes()
        {
            var now = new DateTime(2026, 1, 2, 3, 4, 5);
            // Each call names one property to change and read back, covering string, bool, date,
            // Guid and int columns.
            RoundTrip(KhachHangContext.ChucNangs, new ChucNang { Ten = "Xem" }, x => x.ActionName = "Index", x => x.ActionName);
            RoundTrip(KhachHangContext.DoiTuongDuocPhanQuyens, new DoiTuongDuocPhanQuyen { Ten = "Menu" }, x => x.IdTuCap = "Menu_1", x => x.IdTuCap);
            RoundTrip(KhachHangContext.Menus, new Menu { Ten = "Hệ thống" }, x => x.An = true, x => x.An);
            RoundTrip(KhachHangContext.CauHinhChungs, new CauHinhChung { Loai = "email" }, x => x.GiaTri = "smtp", x => x.GiaTri);
            RoundTrip(KhachHangContext.ConfigRouteLinks, new ConfigRouteLink { AppName = "Một cửa" }, x => x.IsSystem = true, x => x.IsSystem);
            RoundTrip(KhachHangContext.DanhSachNgayNghis, new DanhSachNgayNghi { TenKyNghi = "Tết" }, x => x.ThoiGianBatDau = now, x => x.ThoiGianBatDau);
            RoundTrip(KhachHangContext.Clients, new Client(), x => x.CreatedOn = now, x => x.CreatedOn);
            RoundTrip(KhachHangContext.RefreshTokens, new RefreshToken(), x => x.CreatedOn = now, x => x.CreatedOn);
            // The history repository is built directly instead of through KhachHangContext.
            RoundTrip(new LichSuNguoiDungs(), new LichSuNguoiDung { ThucHien = "Thêm" }, x => x.HRMOid = Guid.Empty, x => x.HRMOid);
            RoundTrip(KhachHangContext.DonViPhanMems, new DonViPhanMem { DonViId = 1 }, x => x.AppId = 2, x => x.AppId);
            RoundTrip(KhachHangContext.NguoiDungThamGiaNhoms, new NguoiDungThamGiaNhom { NguoiDungId = 1 }, x => x.NhomLamViecId = 2, x => x.NhomLamViecId);
            RoundTrip(KhachHangContext.PhanQuyens, new PhanQuyen { ChucNangId = 1 }, x => x.ChoPhep = false, x => x.ChoPhep);
        }

        [Fact]
        public void Defaults_FillTheColumnDefaults()
        {
            // The true constructor fills CreatedOn with the current time but leaves Ten null; the
            // false one leaves CreatedOn unset.
            Assert.InRange(new ChucNang(true).CreatedOn.Value, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            Assert.Null(new ChucNang(true).Ten);
            Assert.NotNull(new Error(true).CreatedOn);
            Assert.Null(new ChucNang(false).CreatedOn);
        }

        [Fact]
        public void Reads_FilterOrderLimitPageAndAggregate()
        {
            var chucNangs = KhachHangContext.ChucNangs;
            // Ids 1 to 5; even ids get chan (2 and 4), odd ones le (1, 3 and 5).
            for (var i = 1; i <= 5; i++)
                new ChucNang { Ten = "CN" + i, ActionName = i % 2 == 0 ? "chan" : "le" }.Insert();
            string[] Ten(System.Collections.Generic.IEnumerable<ChucNang> list)
            {
                return list.Select(c => c.Ten).ToArray();
            }

            Assert.Equal("CN3", chucNangs.Single("Ten = @0", "CN3").Ten);
            Assert.Null(chucNangs.Single("Ten = @0", "CN9"));
            // Arguments are filter, order and row limit: the two highest Ids.
            Assert.Equal(new[] { "CN5", "CN4" }, Ten(chucNangs.All(null, "Id DESC", 2)));
            // Limit 0 returns every matching row.
            Assert.Equal(new[] { "CN2", "CN4" }, Ten(chucNangs.All("ActionName = @0", "Ten", 0, "chan")));
            Assert.Equal(new[] { "CN1", "CN3" }, Ten(chucNangs.All("Id IN (1,3)")));
            int total;
            // Page index 1 of size 2 is rows 3 and 4; total counts all five.
            Assert.Equal(new[] { "CN3", "CN4" }, Ten(chucNangs.Paged(out total, page: 1, pageSize: 2)));
            Assert.Equal(5, total);
            // Page 2 holds only the fifth row.
            Assert.Equal(new[] { "CN5" }, Ten(chucNangs.Paged(out total, null, null, 2, 2)));
            // The le rows sorted descending are CN5, CN3, CN1, so page 1 of size 2 is CN1 and
            // total is 3.
            Assert.Equal(new[] { "CN1" }, Ten(chucNangs.Paged(out total, "ActionName = @0", "Ten DESC", 1, 2, "le")));
            Assert.Equal(3, total);
            Assert.Equal(3, chucNangs.Count("ActionName = @0", "le"));
            // Max with no column uses Id, giving 5.
            Assert.Equal(5, Convert.ToInt32(chucNangs.Max()));
            // Min over the chan rows' ids is 2, and the Sum below is 2 + 4 = 6.
            Assert.Equal(2, Convert.ToInt32(chucNangs.Min(null, "ActionName = @0", "chan")));
            Assert.Equal(6, Convert.ToInt32(chucNangs.Sum("Id", "ActionName = @0", "chan")));
            // On a text column Max compares strings.
            Assert.Equal("CN5", chucNangs.Max("Ten"));
            // The first argument is the aggregate and the second its expression: two distinct
            // ActionName values.
            Assert.Equal(2, Convert.ToInt32(chucNangs.Scalar("COUNT", "DISTINCT ActionName")));

            // Columns not selected stay null on the mapped objects.
            var query = chucNangs.Query("SELECT Id, Ten FROM ChucNang WHERE Id > @0", 3).ToList();
            Assert.Equal(new[] { "CN4", "CN5" }, Ten(query));
            Assert.Null(query[0].ActionName);
            // Removes the three le rows, leaving two.
            chucNangs.Execute("DELETE FROM ChucNang WHERE ActionName = @0", "le");
            Assert.Equal(2, chucNangs.Count());
        }

        [Fact]
        public void RawSql_BindsValuesByPositionOrName()
        {
            // Positional parameters carry a value containing a quote, which is later matched by
            // the DataSet query.
            KhachHangContext.Execute("INSERT INTO ChucNang (Ten, MoTa) VALUES (@0, @1)", "O'Neil", "x");
            // Named parameters are passed as alternating name and value arguments.
            KhachHangContext.Execute("INSERT INTO ChucNang (Ten, MoTa) VALUES (@ten, @moTa)", "@ten", "B", "@moTa", "y");
            // The empty string is stored as NULL, as the two checks on MoTa show.
            KhachHangContext.Execute("INSERT INTO ChucNang (Ten, MoTa) VALUES (@0, @1)", "C", "");

            Assert.Equal("B", KhachHangContext.Query("SELECT Ten FROM ChucNang WHERE MoTa = @0", "y").Single().Ten);
            Assert.Equal(3, KhachHangContext.Scalar("SELECT COUNT(*) FROM ChucNang"));
            Assert.Equal("C", KhachHangContext.Scalar("SELECT Ten FROM ChucNang WHERE MoTa IS NULL"));
            Assert.Null(KhachHangContext.Scalar("SELECT MoTa FROM ChucNang WHERE Ten = @0", "C"));
            // Two statements give two tables; the second is filtered by the bound value.
            var dataSet = KhachHangContext.GetDataSet("SELECT Ten FROM ChucNang ORDER BY Ten; SELECT MoTa FROM ChucNang WHERE Ten = @0", "O'Neil");
            Assert.Equal(2, dataSet.Tables.Count);
            Assert.Equal("x", dataSet.Tables[1].Rows[0]["MoTa"]);
            Assert.Equal(3, KhachHangContext.GetDataTable("SELECT * FROM ChucNang").Rows.Count);
            Assert.Equal("B", KhachHangContext.GetDataRow("SELECT Ten FROM ChucNang WHERE MoTa = @0", "y")["Ten"]);
            // No matching row yields null.
            Assert.Null(KhachHangContext.GetDataRow("SELECT Ten FROM ChucNang WHERE MoTa = @0", "z"));
        }

        [Fact]
        public void ABadStatement_RaisesDbExceptionNamingTheSql()
        {
            // The message holds the SQL text and, after Parms, the parameter values.
            var error = Assert.Throws<DbException>(() => KhachHangContext.Execute("SELEC Ten FROM ChucNang WHERE Id = @0", 7));
            Assert.Contains("SELEC Ten FROM ChucNang WHERE Id = @0", error.Message);
            Assert.Contains("Parms: 7", error.Message);
            // ToList makes the query run inside the lambda that Assert.Throws watches.
            Assert.Throws<DbException>(() => KhachHangContext.ChucNangs.All("Khong = 1").ToList());
        }

        [Fact]
        public void UnitOfWork_CommitsOnComplete_AndRollsBackWithout()
        {
            var a = new ChucVu { Ten = "A" };
            // Complete commits both inserts.
            using (var unitOfWork = new NDUnitOfWork())
            {
                unitOfWork.Insert(a);
                unitOfWork.Insert(new ChucVu { Ten = "B" });
                unitOfWork.Complete();
            }
            // No Complete here, so the insert of C, the rename of A and the delete of B are all
            // rolled back.
            using (var unitOfWork = new NDUnitOfWork())
            {
                unitOfWork.Insert(new ChucVu { Ten = "C" });
                a.Ten = "A2";
                unitOfWork.Update(a);
                unitOfWork.Delete(KhachHangContext.ChucVus.Single("Ten = @0", "B"));
            }

            // Only the first block's rows remain, with A's old name.
            Assert.Equal(new[] { "A", "B" }, KhachHangContext.ChucVus.All(orderBy: "Ten").Select(c => c.Ten));
        }

        [Fact]
        public void Errors_AreStoredInDboError()
        {
            // Error(true) fills CreatedOn, and the row lands in dbo.Error, as the raw count shows.
            var id = KhachHangContext.Errors.Insert(new Error(true) { UserId = "an", Message = "Lỗi", PathAndQuery = "/nguoidung?id=1" });

            var error = KhachHangContext.Errors.Single(id);
            Assert.Equal("Lỗi", error.Message);
            Assert.Equal("/nguoidung?id=1", error.PathAndQuery);
            Assert.NotNull(error.CreatedOn);
            Assert.Equal(1, KhachHangContext.Scalar("SELECT COUNT(*) FROM dbo.Error WHERE UserId = @0", "an"));
        }
    }
}
