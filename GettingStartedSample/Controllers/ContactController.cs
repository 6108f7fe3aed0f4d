/*
 * Shows an empty contact form, then on submit binds the request fields prefixed "contact" into a
 * Contact and renders the "confirmation" view with it.
 */
using Castle.MonoRail.Framework;

namespace GettingStartedSample.Controllers
{
	/// <summary>
	/// Contact Controller
	/// </summary>
	[Layout("default")]
	[Rescue("generalerror")]
	public class ContactController : SmartDispatcherController
	{
		#region ContactForm
		
		public void ContactForm()
		{
		}

		#endregion
		
		#region SendContactMessage
		
		public void SendContactMessage([DataBind("contact")] Contact contact)
		{
			PropertyBag["contact"] = contact;
			RenderView("confirmation");
		}

		#endregion
	}
}
