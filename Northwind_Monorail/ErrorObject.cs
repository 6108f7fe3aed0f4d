/*
 * Carries one message string, empty by default, which controllers serialize to JSON to report
 * delete failures.
 */
using System.Web;

namespace Northwind_Monorail {
    public class ErrorObject {
        private string message = "";

        public ErrorObject() {
        }

        public string Message {
          get {
            return message;
          }

          set {
            message = value;
          }
        }
    }
}
