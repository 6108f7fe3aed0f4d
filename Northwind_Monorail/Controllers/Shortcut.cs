/*
 * Holds the display data for one navigation shortcut: a label, an image path, a tooltip, and paths
 * to a controller's main, detail, search and list actions. Controllers fill instances and put
 * lists of them in the PropertyBag for views. The properties are plain get/set wrappers with no
 * checks, so any left unset stay null.
 */
using System.Web;

namespace Northwind_Monorail.Controllers {
    public class Shortcut {
        private string text;
        private string image;
        private string url;
        private string detailUrl;
        private string searchUrl;
        private string listUrl;
        private string tooltip;

        public string Text {
          get { return text; }
          set { text = value; }
        }

        public string Image {
          get { return image; }
          set { image = value; }
        }

        public string Url {
          get { return url; }
          set { url = value; }
        }

        public string DetailUrl {
          get { return detailUrl; }
          set { detailUrl = value; }
        }

        public string SearchUrl {
          get { return searchUrl; }
          set { searchUrl = value; }
        }

        public string ListUrl {
          get { return listUrl; }
          set { listUrl = value; }
        }

        public string Tooltip {
          get { return tooltip; }
          set { tooltip = value; }
        }
    }
}
