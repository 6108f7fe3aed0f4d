/*
 * Defines Shortcut, a holder for a navigation link's text, image, tooltip and page, edit, search
 * and list paths, which both this controller and CustomerController use to build their
 * master-detail shortcut lists. ShipperController repeats the customer pattern for shippers.
 * Actions fill PropertyBag, lists are paged 10 at a time, and the new form gets a blank first
 * entry. Failed create or update calls put the exception message and object into Flash and
 * redirect; Update(id, name, phone) instead reports through a PropertyBag "error" string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Castle.Components.Validator;
using Castle.MonoRail.Framework;
using Castle.MonoRail.Framework.Helpers;
using Castle.Monorail.JSONSupport;
using GettingStartedSample.Models;

namespace GettingStartedSample.Controllers
{
	/// <summary>
	/// Plain data holder with no checks. Any property left unset stays null.
	/// </summary>
	public class Shortcut
	{
		private string text;
		private string image;
		private string url;
		private string detailUrl;
		private string searchUrl;
		private string listUrl;
		private string tooltip;

		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		public string Image
		{
			get { return image; }
			set { image = value; }
		}

		public string Url
		{
			get { return url; }
			set { url = value; }
		}

		public string DetailUrl
		{
			get { return detailUrl; }
			set { detailUrl = value; }
		}

		public string SearchUrl
		{
			get { return searchUrl; }
			set { searchUrl = value; }
		}

		public string ListUrl
		{
			get { return listUrl; }
			set { listUrl = value; }
		}

		public string Tooltip
		{
			get { return tooltip; }
			set { tooltip = value; }
		}
	}

	/// <summary>
	/// Example of a SmartDispatcherController
	/// </summary>
	[Layout("default")]
	[Helper(typeof(JSONHelper), "Json")]
	[Rescue("generalerror")]
	public class ShipperController : SmartDispatcherController
	{
		#region MasterDetail: load MasterDetail

		/// <summary>
		/// The three-argument overload sets "shippers" again and adds the shortcut list.
		/// </summary>
		public void MasterDetail()
		{
			PropertyBag["shippers"] = PaginationHelper.CreatePagination(this, GetAllShippers(), 10);
			MasterDetail(0, null);
		}

		/// <summary>
		/// Stores the chosen shipper, then reuses the shared overload. That overload ignores both
		/// of its arguments.
		/// </summary>
		public void MasterDetail(int id)
		{
			PropertyBag["shipper"] = Shipper.FindById(id);
			MasterDetail(0, null);
		}

		public void MasterDetail(int id, Product product)
		{
			PropertyBag["shippers"] = PaginationHelper.CreatePagination(this, GetAllShippers(), 10);

			// Same four entries and order as the customer page, but these paths have no \Monorail
			// prefix.
			List<Shortcut> shortcuts = new List<Shortcut>();

			var shortcut = new Shortcut();
			shortcut.Text = "Products";
			shortcut.Image = "\\Images\\products.gif";
			shortcut.Url = "\\product\\masterdetail.rails";
			shortcut.DetailUrl = "\\product\\edit.rails";
			shortcut.SearchUrl = "\\product\\search.rails";
			shortcut.ListUrl = "\\product\\list.rails";
			shortcut.Tooltip = "Manage Products";
			shortcuts.Add(shortcut);

			shortcut = new Shortcut();
			shortcut.Text = "Suppliers";
			shortcut.Image = "\\Images\\suppliers.gif";
			shortcut.Url = "\\supplier\\masterdetail.rails";
			shortcut.DetailUrl = "\\supplier\\edit.rails";
			shortcut.SearchUrl = "\\supplier\\search.rails";
			shortcut.ListUrl = "\\supplier\\list.rails";
			shortcut.Tooltip = "Manage Suppliers";
			shortcuts.Add(shortcut);

			shortcut = new Shortcut();
			shortcut.Text = "Shippers";
			shortcut.Image = "\\Images\\suppliers.gif";
			shortcut.Url = "\\shipper\\masterdetail.rails";
			shortcut.DetailUrl = "\\shipper\\edit.rails";
			shortcut.SearchUrl = "\\shipper\\search.rails";
			shortcut.ListUrl = "\\shipper\\list.rails";
			shortcut.Tooltip = "Manage Shippers";
			shortcuts.Add(shortcut);

			shortcut = new Shortcut();
			shortcut.Text = "Customers";
			shortcut.Image = "\\Images\\suppliers.gif";
			shortcut.Url = "\\customer\\masterdetail.rails";
			shortcut.DetailUrl = "\\customer\\edit.rails";
			shortcut.SearchUrl = "\\customer\\search.rails";
			shortcut.ListUrl = "\\customer\\list.rails";
			shortcut.Tooltip = "Manage Customers";
			shortcuts.Add(shortcut);
			
			this.PropertyBag["shortcuts"] = shortcuts;
		}

		#endregion
		
		#region Search: load Search

		/// <summary>
		/// Has no logic and only renders the search view.
		/// </summary>
		public void Search()
		{
		}

		#endregion

		#region List: load List&lt;Shippers&gt; with pagination

		/// <summary>
		/// Page size 10. For example, 12 shippers give one page of 10 and one of 2.
		/// </summary>
		public void List()
		{
			PropertyBag["shippers"] = PaginationHelper.CreatePagination(this, GetAllShippers(), 10);
		}

		/// <summary>
		/// Ignores dt and falls through to the plain paged list.
		/// </summary>
		public void List(string dt)
		{
			List();
		}

		/// <summary>
		/// Stores a one-element array holding the found shipper under the "products" key.
		/// </summary>
		public void List(int id)
		{
			Shipper[] shippers = new Shipper[1];
			shippers[0] = Shipper.FindById(id);
			PropertyBag["products"] = shippers;
		}

		#endregion

		#region New: load new form

		/// <summary>
		/// The form list starts with a blank placeholder entry.
		/// </summary>
		public void New()
		{
			PropertyBag["shippers"] = GetShippersWithABlankItem();
		}

		#endregion

		#region Create: create new shipper

		/// <summary>
		/// Redirects to "list" only after Create returns. On an exception the message and the bound
		/// shipper (under "product") go into Flash before the redirect to "new".
		/// </summary>
		public void Create([DataBind("shipper")] Shipper ship)
		{
			try
			{
				ship.Create();
				RedirectToAction("list");
			}
			catch (Exception ex)
			{
				Flash["error"] = ex.Message;
				Flash["product"] = ship;
				RedirectToAction("new");
			}
		}

		#endregion

		#region Edit: load Edit

		/// <summary>
		/// Gives the edit view a blank shipper with Id 0 and an empty name.
		/// </summary>
		public void Edit()
		{
			Shipper shipper = new Shipper();
			shipper.Id = 0;
			shipper.Name = "";
			PropertyBag["shipper"] = shipper;
		}

		public void Edit(int id)
		{
			PropertyBag["shipper"] = Shipper.FindById(id);
		}

		public void Edit(Shipper shipper)
		{
			PropertyBag["shipper"] = shipper;
		}

		#endregion

		#region Update: update Shipper

		/// <summary>
		/// Builds a new Shipper from the id, name and phone and calls Save. The "error" string is
		/// set in finally, so the view always receives it: empty on success, a fixed message on
		/// failure.
		/// </summary>
		public void Update(int id, string name, string phone)
		{
			string error = "";
			Shipper shipper = new Shipper();
			try
			{
				shipper.Id = id;
				shipper.Name = name;
				shipper.Phone = phone;
				shipper.Save();
			}
			catch (Exception ex)
			{
				Flash["error"] = ex.Message;
				Flash["shipper"] = shipper;
				error = "Error while updating shipper.";
			}
			finally
			{
				PropertyBag["error"] = error;
			}
		}

		/// <summary>
		/// On an exception it flashes the message and shipper and redirects to "edit" with
		/// "id=&lt;Id&gt;". On success the default view renders.
		/// </summary>
		public void Update([DataBind("shipper")] Shipper ship)
		{
			try
			{
				ship.Update();
			}
			catch (Exception ex)
			{
				Flash["error"] = ex.Message;
				Flash["shipper"] = ship;
				RedirectToAction("edit", string.Concat("id=", ship.Id));
			}
		}

		#endregion

		#region Delete: remove Shipper

		/// <summary>
		/// Fetches by id, deletes, then redirects to the list.
		/// </summary>
		public void Delete(int id)
		{
			Shipper ship = Shipper.FindById(id);
			ship.Delete();
			RedirectToAction("list");
		}

		#endregion

		#region GetShipperUpdate (JSON): Returns Shipper Update JSON Object

		/// <summary>
		/// Redirects to edit with the shipper id as the "id" parameter.
		/// </summary>
		public void GetShipperUpdate(int id)
		{
			// The Hashtable key must match the Edit(int id) parameter name for that overload to be
			// chosen.
			Hashtable hashShipper = new Hashtable();
			hashShipper.Add("id", id);
			RedirectToAction("edit", hashShipper);
		}

		#endregion

		#region Empty action: load Empty action

		public void Empty()
		{
		}

		#endregion

		#region GetShippersWithABlankItem: returns Shipper collection with a blank item

		/// <summary>
		/// Example: 2 stored shippers give a 3-slot array, with the Id 0 placeholder at index 0 and
		/// the shippers copied to indexes 1 and 2.
		/// </summary>
		private Shipper[] GetShippersWithABlankItem()
		{
			Shipper[] shippers = Shipper.FindAll();
			Shipper[] shippersArray = new Shipper[shippers.Length + 1];

			Shipper ship = new Shipper();
			ship.Id = 0;
			ship.Name = "";
			shippersArray[0] = ship;

			Array.Copy(shippers, 0, shippersArray, 1, shippers.Length);

			return shippersArray;
		}

		#endregion

		#region GetAllShippers: returns Shipper collection

		/// <summary>
		/// The array from FindAll doubles as the IList that CreatePagination needs.
		/// </summary>
		private IList GetAllShippers()
		{
			return Shipper.FindAll();
		}

		#endregion
	}
}
