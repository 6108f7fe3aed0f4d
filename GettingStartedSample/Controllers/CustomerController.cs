/*
 * Serves the customer pages. Actions put their results into PropertyBag for the view, and
 * SmartDispatcherController picks the overload whose parameters match the request. Lists are paged
 * 10 at a time through PaginationHelper. The new form gets the customers with a blank entry first.
 * The master-detail page also gets a fixed list of four navigation Shortcut entries. Failed writes
 * put the exception message and the bound object into Flash and redirect, so the next request can
 * show them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GettingStartedSample.Models;
using Castle.Components.Validator;
using Castle.MonoRail.Framework;
using Castle.MonoRail.Framework.Helpers;
using Castle.Monorail.JSONSupport;


namespace GettingStartedSample.Controllers
{
	/// <summary>
	/// Example of a SmartDispatcherController
	/// </summary>
	[Rescue("generalerror")]
	[Layout("default")]
	[Helper(typeof(JSONHelper), "Json")]

	public class CustomerController : SmartDispatcherController
	{
		#region MasterDetail: load MasterDetail

		/// <summary>
		/// The three-argument overload sets the same "customers" page again and adds the shortcuts,
		/// so this page ends up with both.
		/// </summary>
		public void MasterDetail()
		{
			PropertyBag["customers"] = PaginationHelper.CreatePagination(this, GetAllCustomers(), 10);
			MasterDetail(0, null);
		}

		/// <summary>
		/// Puts the chosen customer in "customer" first. The shared overload never reads its id or
		/// product arguments, so passing 0 and null only selects it.
		/// </summary>
		public void MasterDetail(int id)
		{
			PropertyBag["customer"] = Customer.FindById(id);
			MasterDetail(0, null);
		}

		public void MasterDetail(int id, Product product)
		{
			PropertyBag["customers"] = PaginationHelper.CreatePagination(this, GetAllCustomers(), 10);

			// Four entries in a fixed order: Products, Suppliers, Shippers, Customers. Each
			// carries its page, edit, search and list paths, all starting with \Monorail.
			List<Shortcut> shortcuts = new List<Shortcut>();

			var shortcut = new Shortcut();
			shortcut.Text = "Products";
			shortcut.Image = "\\Monorail\\Images\\products.gif";
			shortcut.Url = "\\Monorail\\product\\masterdetail.rails";
			shortcut.DetailUrl = "\\Monorail\\product\\edit.rails";
			shortcut.SearchUrl = "\\Monorail\\product\\search.rails";
			shortcut.ListUrl = "\\Monorail\\product\\list.rails";
			shortcut.Tooltip = "Manage Products";
			shortcuts.Add(shortcut);

			shortcut = new Shortcut();
			shortcut.Text = "Suppliers";
			shortcut.Image = "\\Monorail\\Images\\suppliers.gif";
			shortcut.Url = "\\Monorail\\supplier\\masterdetail.rails";
			shortcut.DetailUrl = "\\Monorail\\supplier\\edit.rails";
			shortcut.SearchUrl = "\\Monorail\\supplier\\search.rails";
			shortcut.ListUrl = "\\Monorail\\supplier\\list.rails";
			shortcut.Tooltip = "Manage Suppliers";
			shortcuts.Add(shortcut);

			shortcut = new Shortcut();
			shortcut.Text = "Shippers";
			shortcut.Image = "\\Monorail\\Images\\suppliers.gif";
			shortcut.Url = "\\Monorail\\shipper\\masterdetail.rails";
			shortcut.DetailUrl = "\\Monorail\\shipper\\edit.rails";
			shortcut.SearchUrl = "\\Monorail\\shipper\\search.rails";
			shortcut.ListUrl = "\\Monorail\\shipper\\list.rails";
			shortcut.Tooltip = "Manage Shippers";
			shortcuts.Add(shortcut);

			shortcut = new Shortcut();
			shortcut.Text = "Customers";
			shortcut.Image = "\\Monorail\\Images\\suppliers.gif";
			shortcut.Url = "\\Monorail\\customer\\masterdetail.rails";
			shortcut.DetailUrl = "\\Monorail\\customer\\edit.rails";
			shortcut.SearchUrl = "\\Monorail\\customer\\search.rails";
			shortcut.ListUrl = "\\Monorail\\customer\\list.rails";
			shortcut.Tooltip = "Manage Customers";
			shortcuts.Add(shortcut);

			this.PropertyBag["shortcuts"] = shortcuts;
		}

		#endregion

		#region List: load List&lt;Customers&gt; with pagination

		/// <summary>
		/// Page size 10. For example, 25 customers give three pages of 10, 10 and 5, and the helper
		/// takes the current page from the request.
		/// </summary>
		public void List()
		{
			PropertyBag["customers"] = PaginationHelper.CreatePagination(this, GetAllCustomers(), 10);
		}

		/// <summary>
		/// The dt value is ignored, so this renders the same as List().
		/// </summary>
		public void List(string dt)
		{
			List();
		}

		/// <summary>
		/// Wraps the single found customer in a one-element array and stores it under the
		/// "products" key.
		/// </summary>
		public void List(int id)
		{
			Customer[] customers = new Customer[1];
			customers[0] = Customer.FindById(id);
			PropertyBag["products"] = customers;
		}

		#endregion

		#region New: load new form

		public void New()
		{
			PropertyBag["customers"] = GetCustomersWithABlankItem();
		}

		#endregion

		#region Create: create new customer

		/// <summary>
		/// The redirect to "list" runs only if Create succeeds. On failure the bound customer goes
		/// into Flash under "product", and the browser is sent back to "new".
		/// </summary>
		public void Create([DataBind("customer")] Customer customer)
		{
			try
			{
				customer.Create();
				RedirectToAction("list");
			}
			catch (Exception ex)
			{
				Flash["error"] = ex.Message;
				Flash["product"] = customer;
				RedirectToAction("new");
			}
		}

		#endregion

		#region Edit: edit Customer

		/// <summary>
		/// A blank customer with Id 0 and an empty name fills an empty edit form.
		/// </summary>
		public void Edit()
		{
			Customer customer = new Customer();
			customer.Id = 0;
			customer.Name = "";
			PropertyBag["customer"] = customer;
		}

		public void Edit(int id)
		{
			PropertyBag["customer"] = Customer.FindById(id);
		}

		public void Edit(Customer customer)
		{
			PropertyBag["customer"] = customer;
		}

		#endregion

		#region Update: update Customer

		/// <summary>
		/// Builds a fresh Customer from the raw fields and calls Save. Setting "error" in finally
		/// means the view always finds the key: it is empty on success and a fixed text on failure.
		/// Nothing redirects here, so the action's own view renders.
		/// </summary>
		public void Update(int id, string name)
		{
			string error = "";
			Customer customer  = new Customer();
			try
			{
				customer.Id = id;
				customer.Name = name;
				customer.Save();
			}
			catch (Exception ex)
			{
				Flash["error"] = ex.Message;
				Flash["customer"] = customer;
				error = "Error while updating customer.";
			}
			finally
			{
				PropertyBag["error"] = error;
			}
		}

		/// <summary>
		/// A failure redirects to "edit" with the query "id=&lt;Id&gt;", for example "id=7", so
		/// Edit(int id) reloads the record. On success no redirect happens.
		/// </summary>
		public void Update([DataBind("customer")] Customer customer)
		{
			try
			{
				customer.Update();
			}
			catch (Exception ex)
			{
				Flash["error"] = ex.Message;
				Flash["customer"] = customer;
				RedirectToAction("edit", string.Concat("id=",customer.Id));
			}
		}

		#endregion

		#region Delete: remove Customer

		/// <summary>
		/// Loads the customer by id, deletes it, then returns to the paged list.
		/// </summary>
		public void Delete(int id)
		{
			Customer customer = Customer.FindById(id);
			customer.Delete();
			RedirectToAction("list");
		}

		#endregion

		#region GetCustomerUpdate (JSON): Returns Customer Update JSON Object

		/// <summary>
		/// Passes the id as a named parameter, so the redirect reaches the Edit(int id) overload.
		/// </summary>
		public void GetCustomerUpdate(int id)
		{
			Hashtable hashCustomer = new Hashtable();
			hashCustomer.Add("id", id);
			RedirectToAction("edit", hashCustomer);
		}

		#endregion

		#region Empty action: load Empty action

		public void Empty()
		{
		}

		#endregion

		#region GetCustomersWithABlankItem: returns Customer collection with a blank item

		/// <summary>
		/// Slot 0 holds a placeholder with Id 0 and an empty name, and Array.Copy shifts the real
		/// customers up by one. For example, 3 customers give an array of 4; with no customers the
		/// array holds only the placeholder.
		/// </summary>
		private Customer[] GetCustomersWithABlankItem()
		{
			Customer[] customers = Customer.FindAll();
			Customer[] customersArray = new Customer[customers.Length + 1];

			Customer customer = new Customer();
			customer.Id = 0;
			customer.Name = "";
			customersArray[0] = customer;

			Array.Copy(customers, 0, customersArray, 1, customers.Length);

			return customersArray;
		}

		#endregion

		#region GetAllCustomers: returns Customer collection

		/// <summary>
		/// The array is returned as IList, the form CreatePagination takes.
		/// </summary>
		private IList GetAllCustomers()
		{
			return Customer.FindAll();
		}

		#endregion
	}
}
