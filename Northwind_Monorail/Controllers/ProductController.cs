/*
 * Handles product pages: an index with a paged product list and a shortcut menu, a JSON list
 * endpoint for paged, sorted and filtered grids, and create, edit, update and delete actions.
 * Reads go through the Product and Supplier ActiveRecord finders, and writes call Create, Save or
 * Delete on a Product. Create and Update report exceptions through Flash, while Delete answers
 * with a serialized ErrorObject whose Message is empty on success. The form actions fill the
 * supplier dropdown from GetSuppliersWithABlankItem, which puts a blank entry first.
 */
using System;
using System.Collections;
using Castle.MonoRail.Framework.Helpers;
using Castle.MonoRail.Framework;
using Castle.Monorail.JSONSupport;
using Northwind_Monorail.Models;
using Castle.ActiveRecord;
using System.Collections.Generic;
using Castle.Components.Validator;
using Northwind_Monorail.Queries;
using NHibernate.Criterion;
using Castle.ActiveRecord.Framework;
using Newtonsoft.Json;

namespace Northwind_Monorail.Controllers {
    /// <summary>
    /// Views reach JSONHelper under the name Json.
    /// </summary>
    [Helper(typeof(JSONHelper), "Json")]
    [Rescue("generalerror")]
    [Layout("default")]
    public class ProductController : SmartDispatcherController
    {
        /// <summary>
        /// Delegates to Index(Product) with a fresh Product; that overload sets the product pages,
        /// the supplier list and the shortcuts the view reads.
        /// </summary>
        public void Index() {
            PaginationHelper helper =
                PaginationHelper.CreatePagination(this, GetAllProducts(), 10);

            PropertyBag["products"] = helper;
            PropertyBag["suppliers"] = GetSuppliersWithABlankItem();
            Index(new Product());
        }

        /// <summary>
        /// Puts the product with this id in the bag under "product", then builds the rest of the
        /// page through Index(Product).
        /// </summary>
        public void Index(int id)
        {
            PropertyBag["product"] = Product.FindById(id);
            PropertyBag["suppliers"] = GetSuppliersWithABlankItem();

            Index(new Product());
        }

        /// <summary>
        /// Pages the result of GetProducts at 10 per page, using an empty name and supplier id 0,
        /// then adds the supplier list and the shortcut list to the bag.
        /// </summary>
        public void Index([DataBind("product", Validate = true)] Product product)
        {
            PaginationHelper helper;

            PropertyBag["products"] = new Product();

            //filter
            string productName = "";
            int supplierId = 0;

            helper =
                PaginationHelper.CreatePagination(this, GetProducts(productName, supplierId), 10);

            PropertyBag["products"] = helper;
            PropertyBag["suppliers"] = GetSuppliersWithABlankItem();


            // These shortcuts use backslash paths and set Url, and the supplier tooltip here reads
            // "Suppliers".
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
            shortcut2.Tooltip = "Suppliers";

            shortcuts.Add(shortcut);
            shortcuts.Add(shortcut2);

            PropertyBag["shortcuts"] = shortcuts;
        }

        /// <summary>
        /// Default grid request: the first 10 products, sorted ascending by Id, with no filter.
        /// </summary>
        public void List() {
            this.List(10, 0, "ASC", "Id", "", 0);
        }

        public void List(int limit, int start, string dir, string sort) {
            this.List(limit, start, dir, sort, "", 0);
        }

        /// <summary>
        /// An empty or null productName together with supplierId 0 means no filter. Otherwise Name
        /// must start with productName, and a nonzero supplierId also requires Supplier.Id to equal
        /// it. For example, productName "Ch" with supplierId 3 selects products from supplier 3
        /// whose names begin with "Ch". A nonzero supplierId with an empty name still adds the
        /// prefix test, using an empty prefix.
        /// </summary>
        public void List(int limit, int start, string dir, string sort, string productName, int supplierId) {
            Product[] products;
            int totalCount;

            if (String.IsNullOrEmpty(productName) && supplierId == 0) {
                products = Product.SlicedFindAll(start, limit, new Order[] { new Order(sort, (dir.ToLower() == "asc")) }, new ICriterion[0]);
                totalCount = Product.FindAll().Length;

            } else {
                ICriterion[] expressions;


                if (supplierId == 0) {
                    expressions = new ICriterion[] {
							                       Expression.Like("Name", productName, MatchMode.Start),
						                       };
                } else {
                    Hashtable ht = new Hashtable();
                    // AllEq takes property-path keys; "Supplier.Id" compares the key of the
                    // associated supplier.
                    ht.Add("Supplier.Id", supplierId);

                    expressions = new ICriterion[] {
							                       Expression.Like("Name", productName, MatchMode.Start),
							                       Expression.AllEq(ht)
						                       };
                }

                products = Product.SlicedFindAll(start, limit, new Order[] { new Order(sort, (dir.ToLower() == "asc")) }, expressions);
                // The count loads all rows matching the same criteria, without ordering, and takes
                // the array length.
                totalCount = Product.FindAll(typeof(Product), new Order[0], expressions).Length;
            }

            JSONHelper json = new JSONHelper();
            // The response is {"totalCount": "n", "products": [...]}, with the count quoted as a
            // string.
            RenderText("{\"totalCount\": \"" + totalCount + "\", \"products\":" + json.ToJSON(products) + "}");
        }

        /// <summary>
        /// Only the supplier choices are supplied; the form starts with no product in the bag.
        /// </summary>
        public void New() {
            PropertyBag["suppliers"] = GetSuppliersWithABlankItem();
        }

        /// <summary>
        /// On success, redirects to list. On any exception, the message and the bound product go
        /// into Flash so they survive the redirect back to new.
        /// </summary>
        public void Create([DataBind("product")] Product prod) {
            try {
                prod.Create();
                RedirectToAction("list");
            } catch (Exception err) {
                Flash["error"] = err.Message;
                Flash["product"] = prod;
                RedirectToAction("new");
            }
        }

        /// <summary>
        /// Puts a new Product with default field values in the bag so the edit form renders empty.
        /// </summary>
        public void Edit() {
            Product product = new Product();
            PropertyBag["product"] = product;
            PropertyBag["suppliers"] = GetSuppliersWithABlankItem();
        }

        public void Edit(int id) {
            PropertyBag["product"] = Product.FindById(id);
            PropertyBag["suppliers"] = GetSuppliersWithABlankItem();
        }

        /// <summary>
        /// With validation errors, the product and its error summary go into Flash and the browser
        /// is sent back to the referring page. Otherwise the bound product is shown.
        /// </summary>
        public void Edit([DataBind("product", Validate = true)] Product product) {
            if (HasValidationError(true)) {
                Flash["product"] = product;
                Flash["summary"] = GetErrorSummary(product);
                RedirectToReferer();
            } else
                PropertyBag["product"] = product;

        }

        public void Search() {
        }

        /// <summary>
        /// Saves a Product built from the posted values under the given id, with its supplier
        /// looked up by supplier_id. Any exception is caught: its message and the product go to
        /// Flash, and "error" gets a fixed text. The finally block sets PropertyBag "error" either
        /// way, so it is an empty string on success.
        /// </summary>
        public void Update(int id, string name, decimal price, int supplier_id)
        {
            String err = "";
            Product prod = new Product();
            try
            {
                prod.Id = id;
                prod.Name = name;
                prod.Price = price;
                prod.Supplier = Supplier.FindById(supplier_id);
                prod.Save();
            }
            catch (Exception error)
            {
                Flash["error"] = error.Message;
                Flash["product"] = prod;
                err = "Error while updating product.";
            }
            finally
            {
                PropertyBag["error"] = err;
            }
        }

        /// <summary>
        /// A failure in finding or deleting, including an id with no row, yields the fixed message.
        /// The response body is the JSON of an ErrorObject, for example {"Message":""} on success,
        /// and CancelView stops a view from rendering as well.
        /// </summary>
        public void Delete(int id)
        {
            string err = "";
            try
            {
                Product prod = Product.FindById(id);
                prod.Delete();
            }
            catch (Exception)
            {
                err = "Error while deleting product.";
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
        /// Redirects to edit with id as a query parameter, which lets the dispatcher select the
        /// Edit(int) overload.
        /// </summary>
        public void GetProductUpdate(int id) {
            Hashtable ht = new Hashtable();
            ht.Add("id", id);
            RedirectToAction("edit", ht);
        }

        public void Empty() {
        }

        /// <summary>
        /// Same blank-first supplier array as in MenuController: index 0 has Id 0 and an empty
        /// Name, followed by the suppliers in Name order.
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
        private System.Collections.IList GetAllProducts() {
            return Product.FindAll();
        }


        /// <summary>
        /// Runs FindProductByExample with a Product that carries the name and supplier id as
        /// example values.
        /// </summary>
        private IList GetProducts(string productName, int supplierId) {
            Product example = new Product();
            example.Name = productName;
            example.Supplier = new Supplier();
            example.Supplier.Id = supplierId;

            return (IList)ActiveRecordBase.ExecuteQuery(new FindProductByExample(example));
        }
    }
}
