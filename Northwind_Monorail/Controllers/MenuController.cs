/*
 * Builds the two navigation shortcuts, products and suppliers, and hands them to views through the
 * PropertyBag under "shortcuts". Shortcut renders the /menu/shortcut view explicitly, while Index
 * leaves the view to the framework's default for the action, and HeaderMenu only renders a view.
 * The private helpers read suppliers and products through the models' ActiveRecord finders.
 */
using System;
using System.Collections;
using Castle.MonoRail.Framework;
using Northwind_Monorail.Models;
using Northwind_Monorail.Queries;
using System.Collections.Generic;
using Castle.ActiveRecord;
using NHibernate.Criterion;
using Newtonsoft.Json;

namespace Northwind_Monorail.Controllers {
    [Layout("default")]
    [Rescue("generalerror")]
    public class MenuController : SmartDispatcherController {
        /// <summary>
        /// Each shortcut carries the detail, search and list paths of one controller. These paths
        /// use forward slashes and leave Url unset, unlike the shortcuts built in ProductController
        /// and SupplierController.
        /// </summary>
        public void Shortcut() {
            List<Shortcut> shortcuts = new List<Shortcut>();

            Shortcut shortcut = new Shortcut();
            shortcut.Text = "Products";
            shortcut.Image = @"/Images/products.gif";
            shortcut.DetailUrl = @"/product/edit.rails";
            shortcut.SearchUrl = @"/product/search.rails";
            shortcut.ListUrl = @"/product/list.rails";
            shortcut.Tooltip = "Manage Products";


            Shortcut shortcut2 = new Shortcut();
            shortcut2.Text = "Suppliers";
            shortcut2.Image = @"/Images/suppliers.gif";
            shortcut2.DetailUrl = @"/supplier/edit.rails";
            shortcut2.SearchUrl = @"/supplier/search.rails";
            shortcut2.ListUrl = @"/supplier/list.rails";
            shortcut2.Tooltip = "Manage Suppliers";

            // The order of the Add calls is the order the view receives: products first, suppliers
            // second.
            shortcuts.Add(shortcut);
            shortcuts.Add(shortcut2);

            PropertyBag["shortcuts"] = shortcuts;
            RenderView("/menu/shortcut");
        }

        /// <summary>
        /// Builds the same two shortcuts as Shortcut, but renders no view explicitly.
        /// </summary>
        public void Index() {
            List<Shortcut> shortcuts = new List<Shortcut>();

            Shortcut shortcut = new Shortcut();
            shortcut.Text = "Products";
            shortcut.Image = @"/Images/products.gif";
            shortcut.DetailUrl = @"/product/edit.rails";
            shortcut.SearchUrl = @"/product/search.rails";
            shortcut.ListUrl = @"/product/list.rails";
            shortcut.Tooltip = "Manage Products";


            Shortcut shortcut2 = new Shortcut();
            shortcut2.Text = "Suppliers";
            shortcut2.Image = @"/Images/suppliers.gif";
            shortcut2.DetailUrl = @"/supplier/edit.rails";
            shortcut2.SearchUrl = @"/supplier/search.rails";
            shortcut2.ListUrl = @"/supplier/list.rails";
            shortcut2.Tooltip = "Manage Suppliers";

            shortcuts.Add(shortcut);
            shortcuts.Add(shortcut2);

            this.PropertyBag["shortcuts"] = shortcuts;
        }

        public void HeaderMenu() {
            RenderView("headermenu");
        }


        /// <summary>
        /// Places a placeholder with Id 0 and an empty Name at index 0, followed by the suppliers
        /// in the Name order from Supplier.FindAll. n suppliers yield n+1 entries; for example, 3
        /// suppliers give a 4-element array whose slots 1 to 3 hold the found references.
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
        /// Builds an example Product whose Name and Supplier.Id carry the filter values, runs
        /// FindProductByExample with it, and casts the result to IList.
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
