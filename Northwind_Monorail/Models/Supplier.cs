/*
 * Maps the Suppliers table to a Supplier entity with the key SupplierID and a CompanyName column
 * exposed as Name, which is validated to 1 to 50 characters. FindAll sorts by Name ascending, so
 * dropdowns and lists built from it come out alphabetical.
 */
using System.Web;
using Castle.ActiveRecord;
using Castle.Components.Validator;
using NHibernate.Criterion;

namespace Northwind_Monorail.Models {
    [ActiveRecord("Suppliers")]
    public class Supplier : ActiveRecordBase<Supplier> {
        private int id;
        private string name;

        [PrimaryKey("SupplierID")]
        public int Id {
            get { return id; }
            set { id = value; }
        }

        [Property("CompanyName"), ValidateLength(1, 50)]
        public string Name {
            get { return name; }
            set { name = value; }
        }
    
        public static Supplier[] FindAll()
        {
            return (Supplier[])FindAll(typeof(Supplier), new Order[] { Order.Asc("Name") }, new ICriterion[0]);
        }

        public static Supplier FindById(int id)
        {
            return (Supplier)FindByPrimaryKey(typeof(Supplier), id);
        }
    }
}
