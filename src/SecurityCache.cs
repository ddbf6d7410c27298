/*
 * Holds lookup lists, dictionaries and trees in one static MemoryCache, loaded through
 * KhachHangContext, and renders parts of those trees as HTML fragments with ng-click and ui-sref
 * attributes. Most getters follow one pattern: read the key outside the shared lock; on a miss,
 * query the database inside the lock, store the result with an absolute expiry, and return it. The
 * tree builders place each row under the node whose Id equals the row's parent column, and repeat
 * passes until no more rows fit, so the query order need not be parent-first. The render methods
 * read the tree getters, so a render after expiry or Clear also pays for the database load.
 * KiemTraQuyen grants access from the cached PhanQuyens rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.Caching;

namespace QUADARIO.KhachHang
{

    /// <summary>
    /// Every member is static, so the cache, the lock and the key names are shared by all callers
    /// in the process.
    /// </summary>
    public class SecurityCache
    {
        /// <summary>
        /// A MemoryCache can also drop entries under memory pressure, so a getter may find its key
        /// gone before its expiry time and reload.
        /// </summary>
        static ObjectCache cache = new MemoryCache(typeof(SecurityCache).Namespace);
        /// <summary>
        /// One lock object serialises every database load in this class, so a slow load for one key
        /// holds up loads for every other key. Cache reads happen before the lock is taken.
        /// </summary>
        static object locker = new object();

        /// <summary>
        /// Each key names one cache entry; the text matters only as a name within this cache. The
        /// private keys can be evicted only through Clear(), and the public ones also through
        /// Clear(string).
        /// </summary>
        static readonly string PhongBanKey = "PhongBanKey";
        static readonly string NhomLamViecKey = "NhomLamViecKey";
        static readonly string NguoiDungsKey = "NguoiDungKey";
        static readonly string DonViHanhChinhKey = "DonViHanhChinhKey";
        static readonly string MenusKey = "Menu";
        static readonly string PhanQuyenKey = "PhanQuyenKey";
        static readonly string PhongBanTheoNguoiDungKey = "PhongBanTheoNguoiDungKey";
        static readonly string PhongBanDicKey = "PhongBanDicKey";
        /// <summary>
        /// Being public lets callers pass this key to Clear(string) so that the next NhanViens read
        /// queries again.
        /// </summary>
        public static readonly string NhanVienKey = "NhanVienKey";
        static readonly string CapTiepNhanKey = "CapTiepNhanKey";
        static readonly string ChucVuKey = "ChucVuKey";
        static readonly string DonViPhongBanTreeKey = "DonViPhongBanTreeKey";
        /// <summary>
        /// Used as a prefix: DonViTreeCuaMotNguoi appends the user id, giving one entry per user.
        /// For example, id 7 gives DonViTreeCuaMotNguoiKey7, and a null id appends nothing.
        /// </summary>
        static readonly string DonViTreeCuaMotNguoiKey = "DonViTreeCuaMotNguoiKey";
        static readonly string NhomQuyenKey = "NhomQuyenKey";
        
        /// <summary>
        /// These keys are public so code outside the class can evict the matching tree or rendered
        /// string with Clear(string).
        /// </summary>
        public static readonly string PhanMemKey = "PhanMemKey";
        public static readonly string DonViHanhChinhTreeKey = "DonViHanhChinhTreeKey";
        public static readonly string PhongBanTreeKey = "PhongBanTreeKey";
        public static readonly string PhongBanTreeKey_V1 = "PhongBanTreeKey1";
        public static readonly string PhongBanTreeKey_V2 = "PhongBanTreeKey2";
        public static readonly string PhongBanTreeRendered_V1 = "PhongBanTreeRendered_V1";
        public static readonly string PhongBanTreeCapTiepNhanKey = "PhongBanTreeCapTiepNhanKey";
        public static readonly string ListPhongBansKey = "ListPhongBans";

        /// <summary>
        /// Evicts every entry in this cache instance, so the next read of any getter goes back to
        /// the database.
        /// </summary>
        public static void Clear()
        {
            foreach (var item in cache)
                cache.Remove(item.Key);
        }

        /// <summary>
        /// Evicts one entry. Removing a key that is not present does nothing.
        /// </summary>
        public static void Clear(string key)
        {
            cache.Remove(key);
        }

        /// <summary>
        /// ObjectCache.Add does not replace an existing entry. If the key is already present, the
        /// stored value stays and this value is not cached.
        /// </summary>
        static void Add(string key, object value, DateTimeOffset expiration, CacheItemPriority priority = CacheItemPriority.Default)
        {
            var cacheItemPolicy = new CacheItemPolicy();
            // The expiry is absolute, not sliding: the entry expires at that moment however often
            // it is read.
            cacheItemPolicy.AbsoluteExpiration = expiration;
            cacheItemPolicy.Priority = priority;
            var cacheItem = new CacheItem(key, value);

            cache.Add(cacheItem, cacheItemPolicy);
        }

        /// <summary>
        /// Encodes characters such as &lt;, &gt;, &amp; and both quote marks. Names built into the
        /// markup below then show as text, whether they sit in element content or in a quoted
        /// attribute.
        /// </summary>
        private static string MaHoaHtml(string giaTri)
        {
            return WebUtility.HtmlEncode(giaTri);
        }

        /// <summary>
        /// Prepares text for a single-quoted JavaScript string inside an ng-click attribute.
        /// Backslashes are doubled before quotes are escaped; the other order would double the
        /// backslash just added. Example: O'Hara becomes O\'Hara, then HTML encoding gives
        /// O\&amp;#39;Hara, which the browser decodes back to O\'Hara before the expression is
        /// read. Null becomes an empty string.
        /// </summary>
        private static string MaHoaChuoiBieuThuc(string giaTri)
        {
            return WebUtility.HtmlEncode((giaTri ?? "").Replace("\\", "\\\\").Replace("'", "\\'"));
        }

        /// <summary>
        /// All PhongBan rows sorted by Ten, cached for 24 hours. The cached List object itself is
        /// returned, so a caller that modifies it changes what every later reader gets until
        /// expiry.
        /// </summary>
        public static List<PhongBan> PhongBans
        {
            get
            {
                // The as cast yields null both on a miss and when the key holds some other type.
                // Either case leads to a reload.
                var list = cache[PhongBanKey] as List<PhongBan>;

                // The null check is not repeated inside the lock. Threads that miss at the same
                // time each run the query in turn, and Add keeps only the first stored value.
                if (list == null)
                    lock (locker)
                    {
                        list = KhachHangContext.PhongBans.All(orderBy: nameof(PhongBan.Ten)).ToList();

                        Add(PhongBanKey, list, DateTime.Now.AddHours(24), CacheItemPriority.Default);
                    }

                return list;
            }
        }
        /// <summary>
        /// Same rows as PhongBans but keyed by Id, under a separate key, so the two entries load
        /// and expire independently. ToDictionary throws if two rows share an Id. The orderBy does
        /// not give the dictionary a lookup order.
        /// </summary>
        public static Dictionary<int?, PhongBan> DicPhongBans
        {
            get
            {
                var dic = cache[PhongBanDicKey] as Dictionary<int?, PhongBan>;

                if (dic == null)
                    lock (locker)
                    {
                        dic = KhachHangContext.PhongBans.All(orderBy: nameof(PhongBan.Ten)).ToDictionary(a => a.Id);

                        Add(PhongBanDicKey, dic, DateTime.Now.AddHours(24), CacheItemPriority.Default);
                    }

                return dic;
            }
        }
        /// <summary>
        /// Stores the result of All() as it is returned, typed as IEnumerable, without calling
        /// ToList as the List getters do.
        /// </summary>
        public static IEnumerable<NhanVien> NhanViens
        {
            get
            {
                var list = cache[NhanVienKey] as IEnumerable<NhanVien>;

                if (list == null)
                    lock (locker)
                    {
                        list = KhachHangContext.NhanViens.All();

                        Add(NhanVienKey, list, DateTime.Now.AddHours(24), CacheItemPriority.Default);
                    }

                return list;
            }
        }
        
        /// <summary>
        /// Sorted by ThuTu, not by Ten as most other lists here are.
        /// </summary>
        public static List<DonViHanhChinh> DonViHanhChinhs
        {
            get
            {
                var list = cache[DonViHanhChinhKey] as List<DonViHanhChinh>;

                if (list == null)
                    lock (locker)
                    {
                        list = KhachHangContext.DonViHanhChinhs.All(orderBy: nameof(DonViHanhChinh.ThuTu)).ToList();

                        Add(DonViHanhChinhKey, list, DateTime.Now.AddHours(24), CacheItemPriority.Default);
                    }

                return list;
            }
        }
        /// <summary>
        /// A list of the PhongBan rows whose CapTiepNhan is 1, 2 or 5, ordered by ThuTu, followed
        /// by two built-in entries with Ids -1 and -2 and CapTiepNhan 3 and 4. The built-in entries
        /// exist only in this cached list.
        /// </summary>
        public static List<PhongBan> CapTiepNhan
        {
            get
            {
                var list = cache[CapTiepNhanKey] as List<PhongBan>;

                // The list is created before the lock is taken. Each thread that misses fills its
                // own list, so the threads never share a partly filled list.
                if (list == null)
                {
                    list = new List<PhongBan>();
                    lock (locker)
                    {
                        // PhongBans may itself load and cache inside this lock. That works because
                        // a C# lock can be re-entered by the thread that already holds it.
                        list.AddRange(PhongBans.Where(t => t.CapTiepNhan == 1));
                        list.AddRange(PhongBans.Where(t => t.CapTiepNhan == 2));
                        list.AddRange(PhongBans.Where(t => t.CapTiepNhan == 5));

                        // OrderBy is stable, so rows with equal ThuTu keep the 1, 2, 5 grouping
                        // order. For example, a level-2 row and a level-1 row both with ThuTu 3
                        // come out level-1 first.
                        list = list.OrderBy(t => t.ThuTu).ToList();
                        var cap1 = new PhongBan
                        {
                            Id = -1,
                            CapTiepNhan = 3,
                            Ten = "Cấp Huyện"
                        };
                        // The two built-in entries are appended after sorting, so they always come
                        // last, Id -1 before Id -2, whatever their ThuTu.
                        list.Add(cap1);
                        var cap2 = new PhongBan
                        {
                            Id = -2,
                            CapTiepNhan = 4,
                            Ten = "Cấp Xã"
                        };
                        list.Add(cap2);
                        Add(CapTiepNhanKey, list, DateTime.Now.AddHours(24), CacheItemPriority.Default);
                    }
                }

                return list;
            }
        }
        /// <summary>
        /// All NhomLamViec rows sorted by Ten, cached for 24 hours.
        /// </summary>
        public static List<NhomLamViec> NhomLamViecs
        {
            get
            {
                var list = cache[NhomLamViecKey] as List<NhomLamViec>;

                if (list == null)
                    lock (locker)
                    {
                        list = KhachHangContext.NhomLamViecs.All(orderBy: nameof(NhomLamViec.Ten)).ToList();

                        Add(NhomLamViecKey, list, DateTime.Now.AddHours(24), CacheItemPriority.Default);
                    }

                return list;
            }
        }

        /// <summary>
        /// All ChucVu rows sorted by Ten, cached for 24 hours.
        /// </summary>
        public static List<ChucVu> ChucVus
        {
            get
            {
                var list = cache[ChucVuKey] as List<ChucVu>;

                if (list == null)
                    lock (locker)
                    {
                        list = KhachHangContext.ChucVus.All(orderBy: nameof(ChucVu.Ten)).ToList();

                        Add(ChucVuKey, list, DateTime.Now.AddHours(24), CacheItemPriority.Default);
                    }

                return list;
            }
        }
        /// <summary>
        /// All NhomQuyen rows sorted by Ten, cached for 24 hours. KiemTraQuyen itself matches group
        /// names supplied by the caller, not this list.
        /// </summary>
        public static List<NhomQuyen> NhomQuyens
        {
            get
            {
                var list = cache[NhomQuyenKey] as List<NhomQuyen>;

                if (list == null)
                    lock (locker)
                    {
                        list = KhachHangContext.NhomQuyens.All(orderBy: nameof(NhomQuyen.Ten)).ToList();

                        Add(NhomQuyenKey, list, DateTime.Now.AddHours(24), CacheItemPriority.Default);
                    }

                return list;
            }
        }

        /// <summary>
        /// NguoiDung rows keyed by Id. The CreatedOn DESC order reaches the query, but a Dictionary
        /// does not promise to keep insertion order when enumerated. Duplicate Ids make
        /// ToDictionary throw.
        /// </summary>
        public static Dictionary<int?,NguoiDung> NguoiDungs
        {
            get
            {
                var dic = cache[NguoiDungsKey] as Dictionary<int?,NguoiDung>;

                if (dic == null)
                    lock (locker)
                    {
                        dic = KhachHangContext.NguoiDungs.All(orderBy:"CreatedOn DESC").ToDictionary(a=>a.Id);

                        Add(NguoiDungsKey, dic, DateTime.Now.AddHours(24), CacheItemPriority.Default);
                    }

                return dic;
            }
        }
        /// <summary>
        /// Maps each user's Email to the PhongBan sequence KhachHangContext returns for that user's
        /// Id. It runs one query per user while the lock is held, so the first read after expiry
        /// grows with the number of users.
        /// </summary>
        public static Dictionary<string, IEnumerable<PhongBan>> LayDanhSachPhongBanTheoNguoiDung
        {
            get
            {
                var dic = cache[PhongBanTheoNguoiDungKey] as Dictionary<string, IEnumerable<PhongBan>>;

                if (dic == null)
                {
                    dic = new Dictionary<string, IEnumerable<PhongBan>>();
                    lock (locker)
                    {
                        // Reads the users straight from the context rather than through
                        // NguoiDungs, so this map and that dictionary can reflect different
                        // moments.
                        var nd = KhachHangContext.NguoiDungs.All();
                        foreach (var item in nd)
                        {
                            // The indexer overwrites instead of throwing, so when two users share
                            // an Email the one enumerated later wins. A null Email would make the
                            // indexer throw ArgumentNullException.
                            dic[item.Email] = KhachHangContext.PhongBans.LayDanhSachPhongBanTheoNguoiDung(item.Id);
                        }
                        Add(PhongBanTheoNguoiDungKey, dic, DateTime.Now.AddHours(24), CacheItemPriority.Default);
                    }
                }

                return dic;
            }


        }
        /// <summary>
        /// Every PhanQuyen row. KiemTraQuyen scans the whole collection on each call.
        /// </summary>
        public static IEnumerable<PhanQuyen> PhanQuyens
        {
            get
            {
                var list = cache[PhanQuyenKey] as IEnumerable<PhanQuyen>;

                if (list == null)
                    lock (locker)
                    {
                        list = KhachHangContext.PhanQuyens.All();

                        Add(PhanQuyenKey, list, DateTime.Now.AddHours(24), CacheItemPriority.Default);
                    }

                return list;
            }
        }

        /// <summary>
        /// Returns true when some PhanQuyen row for this object and ChucNangId allows either the
        /// user by email (LoaiDoiTuongSuDung NguoiDung) or any of the user's groups by name
        /// (NhomQuyen). A row with ChoPhep false only fails to grant; it does not cancel a grant
        /// found in another row. Example: a user in groups A and B, with rows (NguoiDung, that
        /// email, false) and (NhomQuyen, B, true), gives userCount 0 and groupCount 1, so the
        /// result is true.
        /// </summary>
        public static bool KiemTraQuyen(string doiTuongDuocPhanQuyen, int? chucNangId, string emailNguoiDangNhap, List<NhomQuyen> NhomQuyenCuaNguoiDangNhap)
        {
            // This deferred query is enumerated once by each Count below. The chucNangId
            // comparison is on int?, so null matches only rows whose ChucNangId is also null.
            var phanQuyens = PhanQuyens.Where(t => t.DoiTuongDuocPhanQuyenId == doiTuongDuocPhanQuyen && t.ChucNangId == chucNangId);
            // Because && short-circuits, ChoPhep.Value is read only for rows that already match
            // type and email. Such a row with a null ChoPhep throws InvalidOperationException.
            var userCount = phanQuyens.Where(t => t.LoaiDoiTuongSuDung == "NguoiDung" && t.TenDoiTuongSuDung == emailNguoiDangNhap && t.ChoPhep.Value).Count();
            if (userCount > 0) return true;
            // Group names are compared with default string equality, which is exact and
            // case-sensitive. A null group list throws when Select is called.
            var danhSachTenNhomQuyen = NhomQuyenCuaNguoiDangNhap.Select(t => t.Ten);
            var groupCount = phanQuyens.Where(t => t.LoaiDoiTuongSuDung == "NhomQuyen" && danhSachTenNhomQuyen.Contains(t.TenDoiTuongSuDung) && t.ChoPhep.Value).Count();
            if (groupCount > 0) return true;
            return false;
        }
        /// <summary>
        /// A Menu tree under a root whose Data has Id 60, so rows whose MenuChaId is 60 attach
        /// directly to the root. Deeper rows attach under any already-placed Menu whose Id equals
        /// their MenuChaId.
        /// </summary>
        public static TreeNode<Menu> MenuTree
        {
            get
            {
                var parent = cache[MenusKey] as TreeNode<Menu>;

                lock (locker)
                {
                    parent = new TreeNode<Menu>(new Menu
                    {
                        Id = 60,
                        Ten = "Root"
                    });
                    // Sorting by MenuChaId and then ThuTu means AddChild is called for the
                    // siblings under one parent in ThuTu order.
                    var list = KhachHangContext.Menus.All(orderBy: "[MenuChaId], [ThuTu]").ToList();

                    bool added;
                    int count;
                    // The loop repeats while some row found no parent and the last pass grew
                    // Elements. Example: rows A (MenuChaId 60), B (under A), C (under 99, absent).
                    // Pass 1 places A and B but fails C. Pass 2 adds nothing, so Elements.Count
                    // equals count and the loop ends. C is left out of the tree, and so is
                    // anything under it.
                    do
                    {
                        added = true;
                        count = parent.Elements.Count;

                        foreach (var node in list)
                        {
                            // Rows placed in an earlier pass are skipped, so a row is never
                            // attached twice.
                            if (parent.FindNode(n => n.Data.Id == node.Id) != null)
                                continue;

                            var follow = parent.FindNode(n => n.Data.Id == node.MenuChaId);

                            if (follow != null)
                            {
                                follow.AddChild(node);
                            }
                            else
                            {
                                added = false;
                            }
                        }
                    } while (!added && parent.Elements.Count > count);
                    Add(MenusKey, parent, DateTime.Now.AddHours(24), CacheItemPriority.Default);
                }

                return parent;

            }
        }
        /// <summary>
        /// Builds a Menu tree like MenuTree but also looks up each row's permission and filters by
        /// the parent's DuongDan. The Menu objects loaded here are modified in place.
        /// </summary>
        public static TreeNode<Menu> MenuTreePermission(string emailNguoiDangNhap, List<NhomQuyen> nhomQuyenCuaNguoiDangNhap)
        {
            var parent = cache[MenusKey] as TreeNode<Menu>;

                lock (locker)
                {
                    parent = new TreeNode<Menu>(new Menu
                    {
                        Id = 60,
                        Ten = "Root"
                    });
                    // Loaded fresh on each call, so the An values set below start from the
                    // database values every time.
                    var list = KhachHangContext.Menus.All(orderBy: "[MenuChaId], [ThuTu]").ToList();

                    bool added;
                    int count;
                    do
                    {
                        added = true;
                        count = parent.Elements.Count;

                        foreach (var node in list)
                        {
                            if (parent.FindNode(n => n.Data.Id == node.Id) != null)
                                continue;

                            var follow = parent.FindNode(n => n.Data.Id == node.MenuChaId);
                            // The permission object id is Menu_ followed by the row Id, for
                            // example Menu_15, with function id 1. It is checked for every
                            // unplaced row on every pass, including rows whose parent has not been
                            // found yet.
                            var hasPermission = KiemTraQuyen("Menu_"+node.Id, 1,emailNguoiDangNhap,nhomQuyenCuaNguoiDangNhap);
                            if (follow != null)
                            {
                                // A row is attached only when its parent's DuongDan is empty or
                                // null. A row under a parent with a non-empty DuongDan is dropped
                                // without clearing added, and its own descendants then never find
                                // a parent.
                                if(follow.Data.DuongDan=="" || follow.Data.DuongDan == null)
                                {
                                    // An becomes true if the user has permission, or else keeps
                                    // its stored value. The || short-circuit reads An.Value only
                                    // when permission is false, and a null An throws there.
                                    node.An = hasPermission || node.An.Value;
                                    follow.AddChild(node);
                                }
                                
                            }
                            else
                            {
                                added = false;
                            }
                        }
                    } while (!added && parent.Elements.Count > count);
                    Add(MenusKey, parent, DateTime.Now.AddHours(24), CacheItemPriority.Default);
                }

            return parent;

        }
        /// <summary>
        /// Builds a PhanMem tree from the rows whose AppId equals the argument. The root is the
        /// single row with a null ParentId: a second such row makes SingleOrDefault throw, and none
        /// leaves root null, so root.Id throws.
        /// </summary>
        public static TreeNode<PhanMem> PhanMemTree(int? parentId)
        {
            var parent = cache[PhanMemKey] as TreeNode<PhanMem>;

            List<PhanMem> list;
            PhanMem root;
            lock (locker)
            {
                list = KhachHangContext.PhanMems.All("AppId=@0", args: parentId).ToList();
                root = list.Where(t => t.ParentId == null).SingleOrDefault();
                // The root node holds a new PhanMem carrying only Id and Ten, not the loaded row.
                // The loaded root row is then skipped in every pass, because FindNode matches the
                // copy's Id.
                parent = new TreeNode<PhanMem>(new PhanMem { Id = root.Id, Ten = root.Ten});
                bool added;
                int count;
                // Each pass attaches rows whose ParentId is an Id already in the tree. Passes stop
                // once every row is placed or a pass adds nothing, and rows that never find a
                // parent are left out.
                do
                {
                    added = true;
                    count = parent.Elements.Count;

                    foreach (var node in list)
                    {
                        if (parent.FindNode(n => n.Data.Id == node.Id) != null)
                            continue;

                        var follow = parent.FindNode(n => n.Data.Id == node.ParentId);

                        if (follow != null)
                        {
                            follow.AddChild(node);
                        }
                        else
                        {
                            added = false;
                        }
                    }
                } while (!added && parent.Elements.Count > count);
                Add(PhanMemKey, parent, DateTime.Now.AddHours(24), CacheItemPriority.Default);
            }

            return parent;

        }

        /// <summary>
        /// All PhanMem rows keyed by Id. Duplicate Ids make ToDictionary throw.
        /// </summary>
        public static Dictionary<int?, PhanMem> PhanMems
        {
            get
            {
                var dic = cache[PhanMemKey] as Dictionary<int?, PhanMem>;

                if (dic == null)
                    lock (locker)
                    {
                        dic = KhachHangContext.PhanMems.All(orderBy: nameof(PhanMem.Ten)).ToDictionary(t => t.Id);

                        Add(PhanMemKey, dic, DateTime.Now.AddHours(24), CacheItemPriority.Default);
                    }

                return dic;
            }
        }
        /// <summary>
        /// A DonViHanhChinh tree rooted at the row named Root. Every row is placed under the node
        /// whose Id equals its ChaId.
        /// </summary>
        public static TreeNode<DonViHanhChinh> DonViHanhChinhTree
        {
            get
            {
                var parent = cache[DonViHanhChinhTreeKey] as TreeNode<DonViHanhChinh>;

                if (parent == null)
                    lock (locker)
                    {
                        var root = KhachHangContext.DonViHanhChinhs.Single("Ten = 'Root'");
                        // When no Root row is found, one is inserted into the database before the
                        // tree is built, so the first read of this property can write data.
                        if (root == null)
                        {
                            root = new DonViHanhChinh()
                            {
                                Ten = "Root"
                            };
                            root.Insert();
                        }
                        parent = new TreeNode<DonViHanhChinh>(root);
                        // The full list includes the Root row itself; the placement loop skips it
                        // because the root node already carries its Id.
                        var list = KhachHangContext.DonViHanhChinhs.All(orderBy: "[ChaId], [ThuTu]").ToList();

                        bool added;
                        int count;
                        // Passes repeat while some row lacks a parent and the last pass grew
                        // Elements. Rows whose ChaId matches no placed node are left out.
                        do
                        {
                            added = true;
                            count = parent.Elements.Count;

                            foreach (var node in list)
                            {
                                if (parent.FindNode(n => n.Data.Id == node.Id) != null)
                                    continue;

                                var follow = parent.FindNode(n => n.Data.Id == node.ChaId);

                                if (follow != null)
                                {
                                    follow.AddChild(node);
                                }
                                else
                                {
                                    added = false;
                                }
                            }
                        } while (!added && parent.Elements.Count > count);

                        Add(DonViHanhChinhTreeKey, parent, DateTime.Now.AddHours(24), CacheItemPriority.Default);
                    }

                return parent;

            }
        }
        /// <summary>
        /// A tree rooted at the PhongBan with a null PhongBanParentId, containing only rows whose
        /// Loai is donvi. A donvi row under a PhongBan of another Loai finds no parent and is left
        /// out, along with its descendants.
        /// </summary>
        public static TreeNode<PhongBan> PhongBanTree
        {
            get
            {
                var parent = cache[PhongBanTreeKey] as TreeNode<PhongBan>;
                if (parent == null)
                    lock (locker)
                    {
                        var root = KhachHangContext.PhongBans.Single("PhongBanParentId is null");

                        parent = new TreeNode<PhongBan>(root);
                        var list = KhachHangContext.PhongBans.All(where: "Loai='donvi'",orderBy: "[PhongBanParentId], [ThuTu]").ToList();

                        bool added;
                        int count;
                        // Passes stop when every row is placed, or when a pass adds nothing to
                        // Elements.
                        do
                        {
                            added = true;
                            count = parent.Elements.Count;

                            foreach (var node in list)
                            {
                                if (parent.FindNode(n => n.Data.Id == node.Id) != null)
                                    continue;

                                var follow = parent.FindNode(n => n.Data.Id == node.PhongBanParentId);

                                if (follow != null)
                                {
                                    follow.AddChild(node);
                                }
                                else
                                {
                                    added = false;
                                }
                            }
                        } while (!added && parent.Elements.Count > count);

                        Add(PhongBanTreeKey, parent, DateTime.Now.AddHours(24), CacheItemPriority.Default);
                    }

                return parent;
            }
        }
        /// <summary>
        /// A tree of every PhongBan with a non-null PhongBanParentId, rooted at the single row with
        /// both parent columns null. Since only the root lacks PhongBanParentId here, FindNode on a
        /// null PhongBanParentId finds the root.
        /// </summary>
        public static TreeNode<PhongBan> PhongBanTree_V1
        {
            get
            {
                var parent = cache[PhongBanTreeKey_V1] as TreeNode<PhongBan>;
                if (parent == null)
                    lock (locker)
                    {
                        var root = KhachHangContext.PhongBans.Single("PhongBanParentId is null and PhongBanTheoNhomParentId is null");
                        
                        parent = new TreeNode<PhongBan>(root);
                        var list = KhachHangContext.PhongBans.All(where: "PhongBanParentId is not null", orderBy: " [PhongBanParentId], [ThuTu]").ToList();

                        bool added;
                        // Each pass retries only the rows that failed the pass before. It stops
                        // when no row failed, or when every row of the pass failed, meaning no
                        // progress. Example: [B under A, A under root]. Pass 1 fails B and places
                        // A, so pending is [B]. Pass 2 places B, pending is empty, and the loop
                        // stops.
                        do
                        {
                            added = true;
                            var pending = new List<PhongBan>();
                            foreach (var node in list)
                            {
                                if (parent.FindNode(n => n.Data.Id == node.Id) != null)
                                    continue;

                                var follow = parent.FindNode(n => n.Data.Id == node.PhongBanParentId);

                                if (follow != null)
                                {
                                    follow.AddChild(node);
                                }
                                else
                                {
                                    
                                    pending.Add(node);
                                }
                            }
                            // A list of rows that all failed means none of them can ever find a
                            // parent. Stopping here leaves them out instead of looping forever.
                            if (list.Count == pending.Count || pending.Count==0) added = true;
                            else
                            {
                                list = pending;
                                added = false;
                            }

                        } while (!added);

                        Add(PhongBanTreeKey_V1, parent, DateTime.Now.AddHours(24), CacheItemPriority.Default);
                    }

                return parent;
            }
        }
        /// <summary>
        /// The same build as PhongBanTree_V1, but the parent column is PhongBanTheoNhomParentId, so
        /// this tree can arrange the same PhongBan rows differently.
        /// </summary>
        public static TreeNode<PhongBan> PhongBanTree_V2
        {
            get
            {
                var parent = cache[PhongBanTreeKey_V2] as TreeNode<PhongBan>;
                if (parent == null)
                    lock (locker)
                    {
                        var root = KhachHangContext.PhongBans.Single("PhongBanParentId is null and PhongBanTheoNhomParentId is null");

                        parent = new TreeNode<PhongBan>(root);
                        var list = KhachHangContext.PhongBans.All(where: "PhongBanTheoNhomParentId is not null", orderBy: " [PhongBanTheoNhomParentId], [ThuTu]").ToList();

                        bool added;
                        // Passes retry only the rows still pending, and stop on no pending rows or
                        // no progress, as in PhongBanTree_V1.
                        do
                        {
                            added = true;
                            var pending = new List<PhongBan>();
                            foreach (var node in list)
                            {
                                if (parent.FindNode(n => n.Data.Id == node.Id) != null)
                                    continue;

                                var follow = parent.FindNode(n => n.Data.Id == node.PhongBanTheoNhomParentId);

                                if (follow != null)
                                {
                                    follow.AddChild(node);
                                }
                                else
                                {
                                    
                                    pending.Add(node);
                                }
                            }
                            if (list.Count == pending.Count || pending.Count == 0) added = true;
                            else
                            {
                                list = pending;
                                added = false;
                            }

                        } while (!added);

                        Add(PhongBanTreeKey_V2, parent, DateTime.Now.AddHours(24), CacheItemPriority.Default);
                    }

                return parent;
            }
        }
        /// <summary>
        /// Renders a whole PhongBan tree through Render. When expand is null or cap, this is V1
        /// from its root; any other value uses V2. The selectors passed to Render supply Id, Ten,
        /// the parent column matching the chosen tree, Loai and ThuTu.
        /// </summary>
        public static string PhongBanTreeRendered(int? phongbanId, string expand = null)
        {
            // Evicting both trees makes the getter below reload from the database, so the output
            // reflects the current rows at the cost of a full query on every call.
            Clear(PhongBanTreeKey_V1);
            Clear(PhongBanTreeKey_V2);
            var rendered = cache[PhongBanTreeRendered_V1] as string;

            // In each tree only the root has a null value in that tree's parent column, because
            // the tree's query excluded other rows with a null there. FindNode on null therefore
            // returns the root.
            if (expand == null || expand == "cap") rendered = PhongBanTree_V1.FindNode(t => t.Data.PhongBanParentId == null).Render(
                t => t.Id,
                p => p.Ten,
                x => x.PhongBanParentId,
                y => y.Loai,
                i => i.ThuTu
                );
            else rendered = PhongBanTree_V2.FindNode(t => t.Data.PhongBanTheoNhomParentId == null).Render(
                t => t.Id,
                p => p.Ten,
                x => x.PhongBanTheoNhomParentId,
                y => y.Loai,
                i => i.ThuTu
                );
            Add(PhongBanTreeRendered_V1, rendered, DateTime.Now.AddHours(24), CacheItemPriority.Default);
            
            return rendered;
        }
        
        /// <summary>
        /// Renders the V1 subtree rooted at the node with this Id through Render2. Nothing is
        /// cleared first, so a cached V1 tree is used until it expires or another call evicts it.
        /// </summary>
        public static string PhongBanCapTiepNhanTreeRendered(int? phongbanId)
        {
            var rendered = cache[PhongBanTreeRendered_V1] as string;
            
            rendered = PhongBanTree_V1.FindNode(t => t.Data.Id == phongbanId).Render2(
                t => t.Id,
                p => p.Ten,
                x => x.PhongBanParentId,
                y => y.Loai,
                i => i.ThuTu
                );
            Add(PhongBanTreeRendered_V1, rendered, DateTime.Now.AddHours(24), CacheItemPriority.Default);
            return rendered;
        }
        
        /// <summary>
        /// Returns li elements for the direct children of one node, not the whole subtree. A child
        /// with children gets a checkbox whose ng-click passes its Id to _lblClickExpand, plus an
        /// empty ol whose id is that Id. A leaf gets class file and no checkbox.
        /// </summary>
        public static string PhongBanTreeRenderByParent(int? phongbanParentId, string expand = null)
        {
            Clear(PhongBanTreeKey_V1);
            Clear(PhongBanTreeKey_V2);
            var list = new List<TreeNode<PhongBan>>();
            // Only the exact text cap selects V1. Unlike PhongBanTreeRendered, a null expand
            // selects V2 here.
            if (expand == "cap")
            {
                // A null parent id selects the root's children. An Id matching no node gives a
                // null FindNode result, and reading Children from it throws
                // NullReferenceException.
                if (phongbanParentId == null) list = PhongBanTree_V1.FindNode(t => t.Data.PhongBanParentId == null).Children;
                else list = PhongBanTree_V1.FindNode(t => t.Data.Id == phongbanParentId).Children;
            }
            else
            {
                if (phongbanParentId == null) list = PhongBanTree_V2.FindNode(t => t.Data.PhongBanTheoNhomParentId == null).Children;
                else list = PhongBanTree_V2.FindNode(t => t.Data.Id == phongbanParentId).Children;
            }    
            
            var innerHTML = "";
            
            foreach (var item in list)
            {
                if (item.IsLeaf == false)
                {
                    innerHTML += "<li>";
                    // The node with Id 1 is shown with its plain name and a checked checkbox,
                    // without the ThuTu prefix or action links.
                    if (item.Data.Id == 1)
                    {
                        innerHTML += "<label for= 'subfolder"+item.Data.Id+"'>" + MaHoaHtml(item.Data.Ten) +
                        @"</label>
                 <input ng-click='_lblClickExpand("+item.Data.Id+")' type = 'checkbox' checked='checked' id='subfolder" + item.Data.Id + @"' />";
                    }
                    else
                    {
                        // Ten is HTML-encoded. Loai sits inside a quoted JavaScript string, so it
                        // goes through MaHoaChuoiBieuThuc. Id is concatenated as is, with a null
                        // Id giving an empty string. Example: Id 5, ThuTu 2, Ten A&B gives a label
                        // starting 2.A&amp;B.
                        innerHTML += "<label for= 'subfolder" + item.Data.Id + "'>" + item.Data.ThuTu + "." + MaHoaHtml(item.Data.Ten) + " <a ng-click = \"_aClickThemDonVi(" + item.Data.Id+",'" + MaHoaChuoiBieuThuc(item.Data.Loai) + 
                        @"')"" > Thêm </a> | <a ng-click = ""_aClickSuaDonVi(" + item.Data.Id + ",'" + MaHoaChuoiBieuThuc(item.Data.Loai) + @"')"" > Sửa </a> | <a ng-click = '_aClickXoaDonVi("+item.Data.Id + @")' > Xóa </a> |<a ui-sref='app.quanlynhanvien({ phongBanId: "+item.Data.Id+ @"})' target='_blank'>Xem người dùng </a></label><input ng-click='_lblClickExpand(" + item.Data.Id+ @")' type = 'checkbox' id='subfolder" + item.Data.Id + @"' />";
                    }

                    // The ol is left empty; its id attribute carries the node Id.
                    innerHTML += "<ol id='" + item.Data.Id + "'>";
                    innerHTML += "</ol>";
                    innerHTML += "</li>";
                }
                else
                {
                    innerHTML += "<li class='file'><label>"+item.Data.ThuTu+ "." + MaHoaHtml(item.Data.Ten) + " <a ng-click = \"_aClickThemDonVi(" + item.Data.Id+ @",'" + MaHoaChuoiBieuThuc(item.Data.Loai) +
                        @"')"" > Thêm </a> | <a ng-click = ""_aClickSuaDonVi("+item.Data.Id + ",'" + MaHoaChuoiBieuThuc(item.Data.Loai) + @"')"" > Sửa </a> | <a ng-click = '_aClickXoaDonVi(" + item.Data.Id + @")' > Xóa </a> |<a ui-sref='app.quanlynhanvien({ phongBanId: "+item.Data.Id+ @"})' target='_blank'>Xem người dùng </a></label>";
                    innerHTML += "</li>";
                }
            }

            return innerHTML;

        }
        /// <summary>
        /// Lists the direct children of one node in the cached V1 tree. A node with a non-null
        /// CapTiepNhan gets an extra link calling _aClickXemHoSo with its Id. The tree is not
        /// evicted first, unlike PhongBanTreeRenderByParent.
        /// </summary>
        public static string PhongBanCapTiepNhanTreeRenderByParent(int? phongbanParentId)
        {
            // FindNode on an Id with no node gives null, and Children then throws
            // NullReferenceException.
            var list = PhongBanTree_V1.FindNode(t => t.Data.Id == phongbanParentId).Children;

            var innerHTML = "";

            foreach (var item in list)
            {

                if (item.IsLeaf == false)
                {
                    innerHTML += "<li>";
                    if (item.Data.Id == 1)
                    {
                        innerHTML += "<label for= 'subfolder" + item.Data.Id + "'>" + MaHoaHtml(item.Data.Ten) +
                        @"</label>
                 <input ng-click='_lblClickExpand(" + item.Data.Id + ")' type = 'checkbox' checked='checked' id='subfolder" + item.Data.Id + @"' />";
                    }
                    else
                    {
                        innerHTML += "<label for= 'subfolder" + item.Data.Id + "'>" + item.Data.ThuTu+ "." + MaHoaHtml(item.Data.Ten) + (item.Data.CapTiepNhan != null ? (" | <a ng-click = _aClickXemHoSo(" + item.Data.Id + @") > Xem hồ sơ </a> ") : "") +
                        @"</label><input ng-click='_lblClickExpand(" + item.Data.Id + ")' type = 'checkbox' id='subfolder" + item.Data.Id + @"' />";
                    }

                    innerHTML += "<ol id='" + item.Data.Id + "'>";
                    innerHTML += "</ol>";
                    innerHTML += "</li>";
                }
                else
                {
                    innerHTML += "<li class='file'><label>"+item.Data.ThuTu+"." + MaHoaHtml(item.Data.Ten) +(item.Data.CapTiepNhan!=null?(" | <a ng-click = _aClickXemHoSo(" + item.Data.Id + @") > Xem hồ sơ </a> "):"")+ @"</label>";
                    innerHTML += "</li>";
                }
            }

            return innerHTML;
        }
        /// <summary>
        /// Lists the direct children of one node in the cached V1 tree. Every node except the one
        /// with Id 1 gets a link calling _aClickXemKhachHang with its Id, whatever its CapTiepNhan.
        /// </summary>
        public static string DanhSachDonViTreeRenderByParent(int? phongbanParentId)
        {
            var list = PhongBanTree_V1.FindNode(t => t.Data.Id == phongbanParentId).Children;

            var innerHTML = "";

            foreach (var item in list)
            {

                if (item.IsLeaf == false)
                {
                    innerHTML += "<li>";
                    if (item.Data.Id == 1)
                    {
                        innerHTML += "<label for= 'subfolder" + item.Data.Id + "'>" + MaHoaHtml(item.Data.Ten) +
                        @"</label>
                 <input ng-click='_lblClickExpand(" + item.Data.Id + ")' type = 'checkbox' checked='checked' id='subfolder" + item.Data.Id + @"' />";
                    }
                    else
                    {
                        innerHTML += "<label for= 'subfolder" + item.Data.Id + "'>" + item.Data.ThuTu+ "." + MaHoaHtml(item.Data.Ten) +
                        " | <a ng-click = _aClickXemKhachHang(" + item.Data.Id + @")>Xem khách hàng </a></label><input ng-click='_lblClickExpand(" + item.Data.Id + ")' type = 'checkbox' id='subfolder" + item.Data.Id + @"' />";
                    }

                    innerHTML += "<ol id='" + item.Data.Id + "'>";
                    innerHTML += "</ol>";
                    innerHTML += "</li>";
                }
                else
                {
                    innerHTML += "<li class='file'><label>"+item.Data.ThuTu+"." + MaHoaHtml(item.Data.Ten) +
                        " | <a ng-click = _aClickXemKhachHang(" + item.Data.Id + @")>Xem khách hàng </a></label>";
                    innerHTML += "</li>";
                }
            }

            return innerHTML;
        }
        /// <summary>
        /// Renders the DonViHanhChinh subtree rooted at donviId, with Cap as the fourth selector
        /// where the PhongBan renders pass Loai. The tree comes from DonViHanhChinhTree, so the
        /// first call can insert the Root row.
        /// </summary>
        public static string DonViHanhChinhTreeRendered(int? donviId)
        {
            var rendered = cache[DonViHanhChinhTreeKey] as string;

                rendered = DonViHanhChinhTree.FindNode(t => t.Data.Id == donviId).Render(
                    t => t.Id,
                    p => p.Ten,
                    x => x.ChaId,
                    y => y.Cap,
                    i => i.ThuTu
                    );
            Add(DonViHanhChinhTreeKey, rendered, DateTime.Now.AddHours(24), CacheItemPriority.Default);
            return rendered;
        }
        /// <summary>
        /// Lists the direct children of one DonViHanhChinh node with the same markup as the
        /// PhongBan lists. Every node except the one with Id 1 gets a link calling _aClickXemHoSo.
        /// </summary>
        public static string DanhSachDonViHanhChinhTreeRenderByParent(int? donviParentId)
        {
            // A donviParentId matching no node gives a null FindNode result, and reading Children
            // from it throws.
            var list = DonViHanhChinhTree.FindNode(t => t.Data.Id == donviParentId).Children;

            var innerHTML = "";

            foreach (var item in list)
            {

                if (item.IsLeaf == false)
                {
                    innerHTML += "<li>";
                    if (item.Data.Id == 1)
                    {
                        innerHTML += "<label for= 'subfolder" + item.Data.Id + "'>" + MaHoaHtml(item.Data.Ten) +
                        @"</label>
                 <input ng-click='_lblClickExpand(" + item.Data.Id + ")' type = 'checkbox' checked='checked' id='subfolder" + item.Data.Id + @"' />";
                    }
                    else
                    {
                        innerHTML += "<label for= 'subfolder" + item.Data.Id + "'>" + item.Data.ThuTu+ "." + MaHoaHtml(item.Data.Ten) +
                        " | <a ng-click = _aClickXemHoSo(" + item.Data.Id + @")>Xem hồ sơ </a></label><input ng-click='_lblClickExpand(" + item.Data.Id + ")' type = 'checkbox' id='subfolder" + item.Data.Id + @"' />";
                    }

                    innerHTML += "<ol id='" + item.Data.Id + "'>";
                    innerHTML += "</ol>";
                    innerHTML += "</li>";
                }
                else
                {
                    innerHTML += "<li class='file'><label>"+item.Data.ThuTu + "." + MaHoaHtml(item.Data.Ten) +
                        " | <a ng-click = _aClickXemHoSo(" + item.Data.Id + @")>Xem hồ sơ </a></label>";
                    innerHTML += "</li>";
                }
            }

            return innerHTML;
        }
        /// <summary>
        /// Lists only the children whose Loai is exactly donvi, compared with case-sensitive
        /// equality. Labels show the name without the ThuTu prefix or action links. Unlike the
        /// other lists, leaves here also get an expand checkbox.
        /// </summary>
        public static string PhongBanTreeRenderByParentDonVi(int? phongbanParentId)
        {
            var list = PhongBanTree_V1.FindNode(t => t.Data.Id == phongbanParentId).Children;

            var innerHTML = "";

            foreach (var item in list)
            {
                if (item.Data.Loai == "donvi")
                {
                    if (item.IsLeaf == false)
                    {
                        innerHTML += "<li>";
                        if (item.Data.Id == 1)
                        {
                            innerHTML += "<label for= 'subfolder" + item.Data.Id + "'>" + MaHoaHtml(item.Data.Ten) +
                            @"</label>
                 <input ng-click='_lblClickExpand(" + item.Data.Id + ")' type = 'checkbox' checked='checked' id='subfolder" + item.Data.Id + @"' />";
                        }
                        else
                        {
                            innerHTML += "<label for= 'subfolder" + item.Data.Id + "'>" + MaHoaHtml(item.Data.Ten) +
                            @"</label><input ng-click='_lblClickExpand(" + item.Data.Id + ")' type = 'checkbox' id='subfolder" + item.Data.Id + @"' />";
                        }

                        innerHTML += "<ol id='" + item.Data.Id + "'>";
                        innerHTML += "</ol>";
                        innerHTML += "</li>";
                    }
                    else
                    {
                        innerHTML += "<li class='file'><label>" + MaHoaHtml(item.Data.Ten) +
                        @"</label><input ng-click='_lblClickExpand(" + item.Data.Id + ")' type = 'checkbox' id='subfolder" + item.Data.Id + @"' />";
                        innerHTML += "</li>";
                    }
                }
            }

            return innerHTML;

        }
        /// <summary>
        /// Lists the children of one V1 node whose Loai is not donvi, then the NguoiDung rows
        /// linked through NhanVien rows whose PhongBanId is the given id. Each entry's link calls
        /// _lblClickChose with its kind and Id.
        /// </summary>
        public static string PhongBanTreeAndUserRenderByParentDonVi(int? phongbanParentId)
        {
            var list = PhongBanTree_V1.FindNode(t => t.Data.Id == phongbanParentId).Children.Where(t=>t.Data.Loai!="donvi");
            // This queries the database on every call; it does not read the cached NhanViens.
            var listNhanVien = KhachHangContext.NhanViens.All(where: "PhongBanId=@0",args: phongbanParentId).ToList();

            var innerHTML = "";
            string idPhongBan = "";
            foreach (var item in list)
            {
                if (item.Data.Loai != "donvi")
                {
                   
                    string link = @"<a ng-click=""_lblClickChose('donvi', "+item.Data.Id+ @")"">" + MaHoaHtml(item.Data.Ten) + "</a>";

                    if (item.IsLeaf == false)
                    {
                        idPhongBan = item.Data.Id.ToString();
                        innerHTML += "<li id=\"idPhongBan" + item.Data.Id + "\" class=\"liItem liPhongBan\"><i class=\"fa fa-building\" aria-hidden=\"true\"></i>"+link;
                        // Only children that have children get the extra expand link calling
                        // _lblClickExpand.
                        innerHTML += "<a class=\"clsaExpand\" ng-click=\"_lblClickExpand("+ item.Data.Id + ")\"><i class=\"fa fa-caret-square-o-down\" aria-hidden=\"true\"></i></a>";
                        innerHTML += "</li>";
                    }
                    else
                    {
                        idPhongBan = item.Data.Id.ToString();
                        innerHTML += "<li id=\"idPhongBan"+idPhongBan+"\" class=\"liItem liPhongBan\"><i class=\"fa fa-building\" aria-hidden=\"true\"></i>"+ link+ "</li>";
                    }

                }
            }
            
            // The Id In list is built from each NhanVien's NguoiDungId through CommaSeparate. No
            // orderBy is passed, so users appear in whatever order the query returns.
            var strWhereIdNguoiDungs = "Id In(" + listNhanVien.CommaSeparate(t => t.NguoiDungId) + ")";
            var listNguoiDung = KhachHangContext.NguoiDungs.All(strWhereIdNguoiDungs).ToList();
            foreach (var item in listNguoiDung)
            {
                // TenDayDu is HTML-encoded; the integer Id is concatenated as is.
                string link = @"<a ng-click=""_lblClickChose('nguoidung', " + item.Id + @")"">" + MaHoaHtml(item.TenDayDu) + "</a>";
                innerHTML += "<li id=\"idNhanVien" + item.Id + "\" class=\"liItem liNhanVien\"><i class=\"fa fa-user\" aria-hidden=\"true\"></i>"+ link + "</li>";
               


            }
            
            return innerHTML;

        }


        /// <summary>
        /// Like PhongBanTree, but it takes every PhongBan row, not only donvi rows. Passes stop
        /// when all rows are placed or a pass adds nothing.
        /// </summary>
        public static TreeNode<PhongBan> DonViPhongBanTree
        {
            get
            {
                var parent = cache[DonViPhongBanTreeKey] as TreeNode<PhongBan>;
                if (parent == null)
                    lock (locker)
                    {
                        var root = KhachHangContext.PhongBans.Single("PhongBanParentId is null");

                        parent = new TreeNode<PhongBan>(root);
                        var list = KhachHangContext.PhongBans.All(orderBy: "[PhongBanParentId], [ThuTu]").ToList();

                        bool added;
                        int count;
                        do
                        {
                            added = true;
                            count = parent.Elements.Count;

                            foreach (var node in list)
                            {
                                if (parent.FindNode(n => n.Data.Id == node.Id) != null)
                                    continue;

                                var follow = parent.FindNode(n => n.Data.Id == node.PhongBanParentId);

                                if (follow != null)
                                {
                                    follow.AddChild(node);
                                }
                                else
                                {
                                    added = false;
                                }
                            }
                        } while (!added && parent.Elements.Count > count);

                        Add(DonViPhongBanTreeKey, parent, DateTime.Now.AddHours(24), CacheItemPriority.Default);
                    }

                return parent;
            }
        }
        /// <summary>
        /// Builds a chain upward from the user's first PhongBan. It does this by attaching, as the
        /// parent of a placed node, the row whose Id equals that node's PhongBanParentId. The
        /// returned node is the user's PhongBan, and its ancestors hang off Parent.
        /// </summary>
        public static TreeNode<PhongBan> DonViTreeCuaMotNguoi(int? nguoiDungId)
        {
            // Each user has a separate entry, keyed by the prefix plus the id.
            var parent = cache[DonViTreeCuaMotNguoiKey + nguoiDungId] as TreeNode<PhongBan>;
            if (parent == null)
                lock (locker)
                {
                    var list = KhachHangContext.PhongBans.All(orderBy: "[PhongBanParentId], [ThuTu]").ToList();
                    var parentPhongBan = KhachHangContext.PhongBans.LayDanhSachPhongBanTheoNguoiDung(nguoiDungId).FirstOrDefault();
                    // When the user has no PhongBan, the node wraps null, the loop is skipped, and
                    // that empty node is cached for the user for 24 hours.
                    parent = new TreeNode<PhongBan>(parentPhongBan);

                    if (parentPhongBan != null)
                    {
                        bool added;
                        // Repeats until a pass adds nothing. Example: the user is in C, C is under
                        // B, and B is under A. With the list order A, B, C, pass 1 cannot place A
                        // because B is not placed yet, then places B as C's parent. Pass 2 places
                        // A as B's parent. Pass 3 adds nothing and the loop ends.
                        do
                        {
                            added = true;

                            foreach (var node in list)
                            {
                                if (parent.FindNode(n => n.Data.Id == node.Id) != null)
                                    continue;

                                var follow = parent.FindNode(n => n.Data.PhongBanParentId == node.Id);

                                if (follow != null)
                                {
                                    // A new node is created for the ancestor, linked both ways
                                    // with the found node, and recorded in the starting node's
                                    // Elements.
                                    follow.Parent = new TreeNode<PhongBan>(node);
                                    follow.Parent.Children.Add(follow);
                                    parent.Elements.Add(follow.Parent);
                                    added = false;
                                }
                            }
                        } while (!added);
                    }

                    Add(DonViTreeCuaMotNguoiKey + nguoiDungId, parent, DateTime.Now.AddHours(24), CacheItemPriority.Default);
                }

            return parent;

        }
        /// <summary>
        /// A tree of donvi rows whose CapTiepNhan is set, rooted at the row with a null
        /// PhongBanParentId. A row whose parent was filtered out, for example a donvi with a null
        /// CapTiepNhan, finds no parent and is left out with its descendants.
        /// </summary>
        public static TreeNode<PhongBan> PhongBanTreeCapTiepNhan
        {
            get
            {
                var parent = cache[PhongBanTreeCapTiepNhanKey] as TreeNode<PhongBan>;
                if (parent == null)
                    lock (locker)
                    {
                        var root = KhachHangContext.PhongBans.Single("PhongBanParentId is null");

                        parent = new TreeNode<PhongBan>(root);
                        var list = KhachHangContext.PhongBans.All(where: "Loai='donvi' and CapTiepNhan is not null", orderBy: "[PhongBanParentId], [ThuTu]").ToList();

                        bool added;
                        int count;
                        do
                        {
                            added = true;
                            count = parent.Elements.Count;

                            foreach (var node in list)
                            {
                                if (parent.FindNode(n => n.Data.Id == node.Id) != null)
                                    continue;

                                var follow = parent.FindNode(n => n.Data.Id == node.PhongBanParentId);

                                if (follow != null)
                                {
                                    follow.AddChild(node);
                                }
                                else
                                {
                                    added = false;
                                }
                            }
                        } while (!added && parent.Elements.Count > count);

                        Add(PhongBanTreeCapTiepNhanKey, parent, DateTime.Now.AddHours(24), CacheItemPriority.Default);
                    }

                return parent;
            }
        }
        /// <summary>
        /// Same query as PhongBans but under its own key and with a 12-hour expiry. The two lists
        /// are separate cached objects and can differ between reloads.
        /// </summary>
        public static List<PhongBan> ListPhongBans
        {
            get
            {
                var list = cache[ListPhongBansKey] as List<PhongBan>;

                if (list == null)
                    lock (locker)
                    {
                        list = KhachHangContext.PhongBans.All(orderBy: nameof(PhongBan.Ten)).ToList();

                        Add(ListPhongBansKey, list, DateTime.Now.AddHours(12), CacheItemPriority.Default);
                    }

                return list;
            }
        }
        
    }
}
