/*
 * Models a software item whose Loai controls how it is saved and removed, and which links to other
 * items through ParentId and AppId. Insert and Update wrap the Entity base versions and clear the
 * PhanMemKey cache entry. Delete removes the item, its linked items and its unit assignments in
 * one NDUnitOfWork.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.ComponentModel.DataAnnotations.Schema;

namespace QUADARIO.KhachHang
{
    public class PhanMem : Entity<PhanMem>
    {
        #region Public Method

        public override int Insert()
        {
            base.Insert();

            // An app points AppId at its own Id, so it needs a second write after base.Insert has
            // assigned the Id. That Update call goes through the override below, which also clears
            // the cache.
            if (this.Loai == "app")
            {
                this.AppId = this.Id;
                this.Update();
            }

            SecurityCache.Clear("PhanMemKey");
            return this.Id.Value;
        }

        public override void Update()
        {
            base.Update();
            SecurityCache.Clear("PhanMemKey");
        }

        public override void Delete()
        {
            using (var uow = new NDUnitOfWork())
            {
                // Finds the rows linked to this item either as their app or as their direct
                // parent. The item's Loai is then read from the stored row rather than from this
                // instance.
                var list = KhachHangContext.PhanMems.All(where: "AppId = @0 or ParentId = @0", args: this.Id).ToList();
                var phanMem = KhachHangContext.PhanMems.Single(this.Id);

                foreach (var item in list)
                {
                    // For an app, each linked row is deleted as it is. For any other type, each
                    // linked row's own children are deleted first, then the row itself, going only
                    // one level further down.
                    if (phanMem.Loai == "app")
                        uow.Delete(item);
                    else
                    {
                        var children = KhachHangContext.PhanMems.All(where: "ParentId = @0", args: item.Id).ToList();

                        if (children.Count() > 0)
                        {
                            foreach (var ct in children)
                            {
                                uow.Delete(ct);
                            }
                        }

                        uow.Delete(item);
                    }
                }

                // Unit assignments whose AppId is this id are deleted before the item itself, all
                // within the same unit of work.
                var donViPhanMems = KhachHangContext.DonViPhanMems.All(where: "AppId = @0", args: this.Id).ToList();

                foreach (var item in donViPhanMems)
                {
                    uow.Delete(item);
                }

                uow.Delete(this);
                uow.Complete();
                SecurityCache.Clear("PhanMemKey");
            }
        }

        #endregion

        #region Public Property

        public int? Id { get; set; }

        public string Ten { get; set; }

        public string Loai { get; set; }

        public string MoTa { get; set; }

        public int? ParentId { get; set; }

        public int? AppId { get; set; }

        public DateTime? CreatedOn { get; set; }
        #endregion

        #region Constructor

        public PhanMem()
        {
            children = new List<PhanMem>();
        }

        public List<PhanMem> children { get; set; }

        #endregion
    }
}
