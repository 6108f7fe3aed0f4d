/*
 * At application start, reads ActiveRecord settings from the configuration section and registers
 * Supplier, Product, Customer and Shipper. The model finders depend on this initialization having
 * run first.
 */
using System.Web;
using Castle.ActiveRecord;
using Castle.ActiveRecord.Framework;
using Castle.ActiveRecord.Framework.Config;

namespace Northwind_Monorail {
    public class GlobalApplication : System.Web.HttpApplication {

         public GlobalApplication() {}

        public void Application_OnStart()
        {
          IConfigurationSource source = ActiveRecordSectionHandler.Instance;

          ActiveRecordStarter.Initialize(source, typeof(Models.Supplier), typeof(Models.Product),
            typeof(GettingStartedSample.Models.Customer), typeof(GettingStartedSample.Models.Shipper));
        }

        public void Application_OnEnd()
        {
        }
    }
}
