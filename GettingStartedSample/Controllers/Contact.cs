namespace GettingStartedSample.Controllers
{
	/// <summary>
	/// Form-bound holder for a contact message; each field is filled from the "contact" prefix and
	/// may be null when not posted.
	/// </summary>
	public class Contact
	{
		#region Class variable declaration

		private string from;
		private string area;
		private string subject;
		private string message;

		#endregion
		
		#region Properties

		/// <summary>
		/// From Property
		/// </summary>
		public string From
		{
			get { return from; }
			set { from = value; }
		}

		/// <summary>
		/// Area Property
		/// </summary>
		public string Area
		{
			get { return area; }
			set { area = value; }
		}

		/// <summary>
		/// Subject Property
		/// </summary>
		public string Subject
		{
			get { return subject; }
			set { subject = value; }
		}

		/// <summary>
		/// Message Property
		/// </summary>
		public string Message
		{
			get { return message; }
			set { message = value; }
		}

		#endregion
	}
}
