// Stand-in for Castle.Monorail.JSONSupport, which no registry serves: hands on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace Castle.Monorail.JSONSupport {
    public class JSONHelper {
        public string ToJSON(object value) {
            return JsonConvert.SerializeObject(value);
        }
    }
}
