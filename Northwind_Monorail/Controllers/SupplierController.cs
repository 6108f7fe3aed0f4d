/*
 * Handles supplier pages the way ProductController handles products: an index with a paged
 * supplier list and shortcut menu, a JSON list endpoint with an optional name-prefix filter, and
 * create, edit, update and delete actions backed by the Supplier ActiveRecord class. Update has
 * two forms. One takes separate id and name values and saves a new instance; the other takes a
 * bound Supplier and calls Update on it. Delete reports its outcome as a serialized ErrorObject.
 */
using System;
using System.Collections;
using Castle.MonoRail.Framework.Helpers;
using Castle.MonoRail.Framework;
using Castle.Monorail.JSONSupport;
using Northwind_Monorail.Models;
using System.Collections.Generic;
using Castle.ActiveRecord;
using NHibernate.Criterion;
using Newtonsoft.Json;

namespace Northwind_Monorail.Controllers {
    [Rescue("generalerror")]
    [Helper(typeof(JSONHelper), "Json")]
    [Layout("default")]
    public class SupplierController : SmartDispatcherController {
        /// <summary>
        /// The paged suppliers and the shortcuts the view needs are set in Index(int, Product).
        /// </summary>
        public void Index() {
            PaginationHelper helper =
                PaginationHelper.CreatePagination(this, GetAllSuppliers(), 10);

            PropertyBag["suppliers"] = helper;
            Index(0, null);
        }

        /// <summary>
        /// Puts the supplier with this id in the bag under "supplier", then builds the rest of the
        /// page through Index(int, Product).
        /// </summary>
        public void Index(int id) {
            PropertyBag["supplier"] = Supplier.FindById(id);
            Index(0, null);
        }

        /// <summary>
        /// Pages all suppliers at 10 per page, in the Name order from Supplier.FindAll, and lists
        /// the two backslash-path shortcuts.
        /// </summary>
        public void Index(int id, Product product) {
            PaginationHelper helper =
                PaginationHelper.CreatePagination(this, GetAllSuppliers(), 10);

            PropertyBag["suppliers"] = helper;

            List<Shortcut> shortcuts = new List<Shortcut>();

            Shortcut shortcut = new Shortcut();
            shortcut.Text = "Products";
            shortcut.Image = @"\Images\products.gif";
            shortcut.Url = @"\product\Index.rails";
            shortcut.DetailUrl = @"\product\edit.rails";
            shortcut.SearchUrl = @"\product\search.rails";
            shortcut.ListUrl = @"\product\list.rails";
            shortcut.Tooltip = "Manage Products";


            Shortcut shortcut2 = new Shortcut();
            shortcut2.Text = "Suppliers";
            shortcut2.Image = @"\Images\suppliers.gif";
            shortcut2.Url = @"\supplier\Index.rails";
            shortcut2.DetailUrl = @"\supplier\edit.rails";
            shortcut2.SearchUrl = @"\supplier\search.rails";
            shortcut2.ListUrl = @"\supplier\list.rails";
            shortcut2.Tooltip = "Manage Suppliers";

            shortcuts.Add(shortcut);
            shortcuts.Add(shortcut2);

            PropertyBag["shortcuts"] = shortcuts;
        }

        public void Search() {
        }

        /// <summary>
        /// Default grid request: the first 10 suppliers, sorted ascending by Id, with no filter.
        /// </summary>
        public void List() {
            this.List(10, 0, "ASC", "Id", "");
        }

        public void List(int limit, int start, string dir, string sort) {
            this.List(limit, start, dir, sort, "");
        }

        /// <summary>
        /// An empty or null supplierName returns an unfiltered page. Otherwise Name must start with
        /// it; for example "Ex" keeps names beginning with "Ex". Any dir other than "asc", ignoring
        /// case, sorts descending.
        /// </summary>
        public void List(int limit, int start, string dir, string sort, string supplierName) {
            Supplier[] suppliers;
            int totalCount;

            if (String.IsNullOrEmpty(supplierName)) {
                suppliers = Supplier.SlicedFindAll(start, limit, new Order[] { new Order(sort, (dir.ToLower() == "asc")) }, new ICriterion[0]);
                totalCount = Supplier.FindAll().Length;

            } else {
                ICriterion[] expressions = {
							                       Expression.Like("Name", supplierName, MatchMode.Start),
						                       };

                suppliers = Supplier.SlicedFindAll(start, limit, new Order[] { new Order(sort, (dir.ToLower() == "asc")) }, expressions);
                // The total count uses the same criteria without ordering and takes the array
                // length.
                totalCount = Supplier.FindAll(typeof(Supplier), new Order[0], expressions).Length;
            }

            JSONHelper json = new JSONHelper();
            // The response is {"totalCount": "n", "suppliers": [...]}, with the count quoted as a
            // string.
            RenderText("{\"totalCount\": \"" + totalCount + "\", \"suppliers\":" + json.ToJSON(suppliers) + "}");
        }

        /// <summary>
        /// Supplies the supplier array with a leading blank entry under "suppliers".
        /// </summary>
        public void New() {
            PropertyBag["suppliers"] = GetSuppliersWithABlankItem();
        }

        /// <summary>
        /// On success, redirects to list. On failure, the message and the bound supplier go into
        /// Flash, with the supplier under the key "product", before the redirect to new.
        /// </summary>
        public void Create([DataBind("supplier")] Supplier sup) {
            try {
                sup.Create();
                RedirectToAction("list");
            } catch (Exception err) {
                Flash["error"] = err.Message;
                Flash["product"] = sup;
                RedirectToAction("new");
            }
        }

        /// <summary>
        /// Id 0 and an empty Name give the edit form a blank supplier.
        /// </summary>
        public void Edit()
        {
            Supplier supplier = new Supplier();
            supplier.Id = 0;
            supplier.Name = "";
            PropertyBag["supplier"] = supplier;
        }

        public void Edit(int id) {
            PropertyBag["supplier"] = Supplier.FindById(id);
        }

        public void Edit(Supplier supplier)
        {
            PropertyBag["supplier"] = supplier;
        }

        /// <summary>
        /// Saves a new Supplier instance that carries the posted id and name. PropertyBag "error"
        /// ends up empty on success, or holds a fixed text when Save throws, with the exception
        /// message placed in Flash.
        /// </summary>
        public void Update(int id, string name)
        {
            String err = "";
            Supplier sup = new Supplier();
            try
            {
                sup.Id = id;
                sup.Name = name;
                sup.Save();
            }
            catch (Exception error)
            {
                Flash["error"] = error.Message;
                Flash["supplier"] = sup;
                err = "Error while updating supplier.";
            }
            finally
            {
                PropertyBag["error"] = err;
            }
        }

        /// <summary>
        /// Calls Update on the bound supplier. Only on failure does it store the supplier and
        /// message in Flash and redirect to edit with "id=" plus the supplier's Id.
        /// </summary>
        public void Update([DataBind("supplier")] Supplier sup) {
            try {
                sup.Update();
            } catch (Exception err) {
                Flash["error"] = err.Message;
                Flash["supplier"] = sup;
                this.RedirectToAction("edit", "id=" + sup.Id);
            }
        }

        /// <summary>
        /// Any failure in finding or deleting gives the fixed message. The finally block always
        /// writes the ErrorObject JSON, for example {"Message":""} on success, and cancels the
        /// view.
        /// </summary>
        public void Delete(int id)
        {
            string err = "";
            try
            {
                Supplier sup = Supplier.FindById(id);
                sup.Delete();
            }
            catch (Exception)
            {
                err = "Error while deleting supplier.";
            }
            finally
            {
                ErrorObject errorObj = new ErrorObject();
                errorObj.Message = err;
                string result = JsonConvert.SerializeObject(errorObj);
                RenderText(result);
                CancelView();
            }
        }

        /// <summary>
        /// Redirects to edit with id as a parameter, which lets the dispatcher select the Edit(int)
        /// overload.
        /// </summary>
        public void GetSupplierUpdate(int id) {
            Hashtable ht = new Hashtable();
            ht.Add("id", id);
            RedirectToAction("edit", ht);
        }

        public void Empty() {
        }

        /// <summary>
        /// Index 0 is a placeholder with Id 0 and an empty Name; the suppliers follow in Name
        /// order, so n suppliers yield n+1 entries.
        /// </summary>
        private Supplier[] GetSuppliersWithABlankItem() {
            Supplier[] suppliers = Supplier.FindAll();
            Supplier[] suppliersWithABlank = new Supplier[suppliers.Length + 1];
            Supplier blank = new Supplier();
            blank.Id = 0;
            blank.Name = "";
            suppliersWithABlank[0] = blank;
            Array.Copy(suppliers, 0, suppliersWithABlank, 1, suppliers.Length);
            return suppliersWithABlank;
        }

        /// <summary>
        /// Returns all suppliers sorted by Name.
        /// </summary>
        private System.Collections.IList GetAllSuppliers() {
            return Supplier.FindAll();
        }
    }
}
