/*
 * Maps the Products table to a Product entity with the key ProductID, a name, a unit price and a
 * many-to-one Supplier through the SupplierId column. FindAll returns every product with no
 * ordering requested, and FindById loads one product by key. Controllers use both for lists, edits
 * and deletes.
 */
using System.Web;
using Castle.ActiveRecord;

namespace Northwind_Monorail.Models {
    [ActiveRecord("Products")]
    public class Product : ActiveRecordBase<Product> {
        private int id;
        private string name;
        private decimal price;
        private Supplier supplier;

        [PrimaryKey("ProductID")]
        public int Id {
            get { return id; }
            set { id = value; }
        }

        [Property("ProductName")]
        public string Name {
            get { return name; }
            set { name = value; }
        }

        [Property("UnitPrice")]
        public decimal Price {
            get { return price; }
            set { price = value; }
        }

        [BelongsTo("SupplierId")]
        public Supplier Supplier {
            get { return supplier; }
            set { supplier = value; }
        }

        public static Product[] FindAll()
        {
            return (Product[])FindAll(typeof(Product));
        }

        public static Product FindById(int id)
        {
            return (Product)FindByPrimaryKey(typeof(Product), id);
        }
    }
}
