namespace Northwind_Monorail {
    public partial class WebForm1 {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Button Button1;
    }
}
