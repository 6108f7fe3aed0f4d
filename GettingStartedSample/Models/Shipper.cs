/*
 * Maps shipper rows to objects with Castle ActiveRecord: Id holds the ShipperID key, Name and
 * Phone hold the CompanyName and Phone columns, and two static finders cast the base class's
 * untyped results to Shipper.
 */
using Castle.ActiveRecord;

namespace GettingStartedSample.Models
{
	/// <summary>
	/// Maps to the "Shippers" table; validation comes from ActiveRecordValidationBase.
	/// </summary>
	[ActiveRecord("Shippers")]
	public class Shipper : ActiveRecordValidationBase<Shipper>
	{
		int id;
		string name;
		string phone;

		#region Attributes

		[PrimaryKey("ShipperID")]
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

		[Property("Phone")]
		public string Phone
		{
			get { return phone; }
			set { phone = value; }
		}

		#endregion

		#region FindAll: Retrieves all values

		public static Shipper[] FindAll()
		{
			return (Shipper[])ActiveRecordBase.FindAll(typeof(Shipper));
		}

		#endregion

		#region FindById: Retrieves one value by id, null when there is none

		public static Shipper FindById(int id)
		{
			// A null result for an unknown id passes the reference cast unchanged, so callers get
			// null back and must check for it.
			return (Shipper)ActiveRecordBase.FindByPrimaryKey(typeof(Shipper), id);
		}

		#endregion
	}
}
