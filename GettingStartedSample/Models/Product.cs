using Castle.ActiveRecord;
using Northwind_Monorail.Models;

namespace GettingStartedSample.Models
{
	/// <summary>
	/// Maps to the "Products" table; validation comes from ActiveRecordValidationBase.
	/// </summary>
	[ActiveRecord("Products")]
	public class Product : ActiveRecordValidationBase<Product>
	{
		int id;
		string name;
		decimal price;
		/// <summary>
		/// supplierID is not mapped; the supplier link goes through the Supplier property.
		/// </summary>
		int supplierID;
		Supplier supplier;

		#region Attributes

		[PrimaryKey("ProductID")]
		public int Id
		{
			get { return id; }
			set { id = value; }
		}

		[Property("ProductName")]
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		[Property("UnitPrice")]
		public decimal Price
		{
			get { return price; }
			set { price = value; }
		}
		
		/// <summary>
		/// Loads the related supplier through the SupplierId column.
		/// </summary>
		[BelongsTo("SupplierId")]
		public Supplier Supplier
		{
			get { return supplier; }
			set { supplier = value; }
		}
		#endregion

		#region FindAll: Retrieves all values

		/// <summary>
		/// Retrieves all values
		/// </summary>
		/// <returns>Returns an array with the data</returns>
		public static Product[] FindAll()
		{
			// Cast is to Product[], so the base FindAll must return an array of that type.
			Product[] products = (Product[])ActiveRecordBase.FindAll(typeof(Product));
			return products;
		}

		#endregion

		#region FindById: Retrieves all values by id

		/// <summary>
		/// Retorna um produto pelo seu ID
		/// </summary>
		/// <param name="id">ID do produto</param>
		/// <returns>Retorna o produto</returns>
		public static Product FindById(int id)
		{
			return (Product)ActiveRecordBase.FindByPrimaryKey(typeof(Product), id);
		}

		#endregion
	}
}
