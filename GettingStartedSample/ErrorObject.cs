/*
 * Holds a single message string that starts empty instead of null.
 */
namespace GettingStartedSample
{
	public class ErrorObject
	{
		string message = "";

		public ErrorObject() {}

		public string Message
		{
			get { return this.message; }
			set { this.message = value; }
		}
	}
}
