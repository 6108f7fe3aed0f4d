/*
 * Maps customer rows to objects with Castle ActiveRecord: Id holds the CustomerID key, Name holds
 * the CompanyName column, and two static finders cast the base class's untyped results to
 * Customer.
 */
using Castle.ActiveRecord;

namespace GettingStartedSample.Models
{
	/// <summary>
	/// Maps to the "Customers" table; validation comes from ActiveRecordValidationBase.
	/// </summary>
	[ActiveRecord("Customers")]
	public class Customer : ActiveRecordValidationBase<Customer>
	{
		int id;
		string name;

		#region Attributes

		[PrimaryKey("CustomerID")]
		public int Id
		{
			get { return id; }
			set { id = value; }
		}

		[Property("CompanyName")]
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		#endregion

		#region FindAll: Retrieves all values

		public static Customer[] FindAll()
		{
			// The cast holds because the base builds its array with Customer as element type; an
			// empty table gives an empty array.
			return (Customer[])ActiveRecordBase.FindAll(typeof(Customer));
		}

		#endregion

		#region FindById: Retrieves one value by id, null when there is none

		public static Customer FindById(int id)
		{
			return (Customer)ActiveRecordBase.FindByPrimaryKey(typeof(Customer), id);
		}

		#endregion
	}
}
