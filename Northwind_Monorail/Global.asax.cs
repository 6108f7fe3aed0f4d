/*
 * Declares an empty Global class with only a parameterless constructor.
 */
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Northwind_Monorail {
    public class Global {

        public Global() {
        }
    }
}
