// Stand-in for Castle MonoRail, which no registry serves: only the members this application calls,
// written from its callers. URL /<controller>/<action>.rails runs the action of <Controller>Controller,
// then renders Views/<controller>/<action>.vm inside Views/layouts/<Layout>.vm with a small
// NVelocity-like engine ($name.Prop, $!name, ${name}, one level of #foreach ... #end, $childContent).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.SessionState;
using Castle.Components.Validator;

namespace Castle.MonoRail.Framework {
    [AttributeUsage(AttributeTargets.Class)]
    public class LayoutAttribute : Attribute {
        public readonly string Name;

        public LayoutAttribute(string name) {
            Name = name;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RescueAttribute : Attribute {
        public readonly string Name;

        public RescueAttribute(string name) {
            Name = name;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class HelperAttribute : Attribute {
        public readonly Type Type;
        public readonly string Name;

        public HelperAttribute(Type type, string name) {
            Type = type;
            Name = name;
        }
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public class DataBindAttribute : Attribute {
        public readonly string Prefix;
        public bool Validate;

        public DataBindAttribute(string prefix) {
            Prefix = prefix;
        }
    }

    /// <summary>The handler that Web.config registers for *.rails.</summary>
    public class MonoRailHttpHandler : IHttpHandler, IRequiresSessionState {
        public bool IsReusable {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context) {
            string[] parts = context.Request.FilePath.Trim('/').Split('/');
            // Any path that is not exactly controller/action gets a 404 here, whereas MonoRail
            // also accepts leading area segments; controllers are looked up only in the assembly
            // of the application class's base type.
            Type type = parts.Length != 2 ? null : Array.Find(context.ApplicationInstance.GetType().BaseType.Assembly.GetTypes(),
                t => t.IsSubclassOf(typeof(Controller)) && t.Name.Equals(parts[0] + "Controller", StringComparison.OrdinalIgnoreCase));
            if (type == null) {
                throw new HttpException(404, "No controller for " + context.Request.FilePath);
            }
            ((Controller)Activator.CreateInstance(type)).Process(context, parts[0].ToLowerInvariant(), Path.GetFileNameWithoutExtension(parts[1]));
        }
    }

    public abstract class Controller {
        /// <summary>
        /// Knows only references and single-level #foreach, with no counterpart to NVelocity's #if,
        /// #set, macros or method calls in references; a nested #foreach would end at the first
        /// #end.
        /// </summary>
        static readonly Regex Token = new Regex(@"#foreach\s*\(\s*\$(\w+)\s+in\s+\$!?\{?([\w.]+)\}?\s*\)(.*?)#end|\$!?\{?([A-Za-z]\w*(?:\.[A-Za-z]\w*)*)\}?", RegexOptions.Singleline);

        readonly IDictionary propertyBag = new Hashtable(StringComparer.OrdinalIgnoreCase);
        readonly IDictionary flash = new Hashtable(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<object, string[]> errors = new Dictionary<object, string[]>();
        internal readonly NameValueCollection Params = new NameValueCollection();
        HttpContext context;
        string name, view;
        bool done;

        public IDictionary PropertyBag {
            get { return propertyBag; }
        }

        /// <summary>Kept in the session for the next request, then dropped.</summary>
        public IDictionary Flash {
            get { return flash; }
        }

        internal void Process(HttpContext context, string name, string action) {
            this.context = context;
            this.name = name;
            view = action;
            Params.Add(context.Request.QueryString);
            Params.Add(context.Request.Form);
            IDictionary previousFlash = (IDictionary)context.Session["flash"];
            try {
                Invoke(action);
            } catch (TargetInvocationException error) {
                RescueAttribute rescue = (RescueAttribute)Attribute.GetCustomAttribute(GetType(), typeof(RescueAttribute));
                if (rescue == null) {
                    throw;
                }
                propertyBag["exception"] = error.InnerException;
                view = "/rescues/" + rescue.Name;
                done = false;
            }
            context.Session["flash"] = flash.Count > 0 ? flash : null;
            if (done) {
                return;
            }
            IDictionary variables = new Hashtable(StringComparer.OrdinalIgnoreCase);
            foreach (HelperAttribute helper in GetType().GetCustomAttributes(typeof(HelperAttribute), true)) {
                variables[helper.Name] = Activator.CreateInstance(helper.Type);
            }
            Copy(previousFlash, variables);
            Copy(flash, variables);
            Copy(propertyBag, variables);
            string content = Render(view.StartsWith("/") ? view : "/" + name + "/" + view, variables);
            LayoutAttribute layout = (LayoutAttribute)Attribute.GetCustomAttribute(GetType(), typeof(LayoutAttribute));
            if (layout != null) {
                variables["childContent"] = content;
                content = Render("/layouts/" + layout.Name, variables);
            }
            context.Response.Write(content);
        }

        static void Copy(IDictionary from, IDictionary to) {
            if (from != null) {
                foreach (DictionaryEntry entry in from) {
                    to[entry.Key] = entry.Value;
                }
            }
        }

        /// <summary>Of the actions with this name, calls the one that binds the most parameters, then the one that leaves the fewest unbound.</summary>
        void Invoke(string action) {
            MethodInfo best = null;
            object[] bestArguments = null;
            int bestBound = -1, bestUnbound = 0;
            foreach (MethodInfo method in GetType().GetMethods()) {
                if (!method.Name.Equals(action, StringComparison.OrdinalIgnoreCase) || method.DeclaringType.Assembly == typeof(Controller).Assembly) {
                    continue;
                }
                ParameterInfo[] parameters = method.GetParameters();
                object[] arguments = new object[parameters.Length];
                int bound = 0;
                for (int i = 0; i < parameters.Length; i++) {
                    if (Bind(parameters[i], out arguments[i])) {
                        bound++;
                    }
                }
                if (bound > bestBound || bound == bestBound && parameters.Length - bound < bestUnbound) {
                    best = method;
                    bestArguments = arguments;
                    bestBound = bound;
                    bestUnbound = parameters.Length - bound;
                }
            }
            if (best == null) {
                throw new HttpException(404, "No action " + action);
            }
            best.Invoke(this, bestArguments);
        }

        /// <summary>
        /// A simple parameter binds from the request value of its name; a [DataBind("prefix")] one binds when
        /// prefix.Path keys are sent, each path filled on a new instance. Empty values stay null or default.
        /// </summary>
        bool Bind(ParameterInfo parameter, out object value) {
            Type type = parameter.ParameterType;
            DataBindAttribute dataBind = (DataBindAttribute)Attribute.GetCustomAttribute(parameter, typeof(DataBindAttribute));
            value = type.IsValueType ? Activator.CreateInstance(type) : null;
            if (dataBind == null) {
                string text = Params[parameter.Name];
                if (text == null || !(type.IsPrimitive || type == typeof(string) || type == typeof(decimal))) {
                    return false;
                }
                value = ConvertValue(text, type) ?? value;
                return true;
            }
            object instance = Activator.CreateInstance(type);
            bool found = false;
            foreach (string key in Params.AllKeys) {
                if (key == null || !key.StartsWith(dataBind.Prefix + ".", StringComparison.OrdinalIgnoreCase)) {
                    continue;
                }
                found = true;
                if (Params[key] == "") {
                    continue;
                }
                object target = instance;
                string[] path = key.Substring(dataBind.Prefix.Length + 1).Split('.');
                for (int i = 0; i < path.Length; i++) {
                    PropertyInfo property = target.GetType().GetProperty(path[i], BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
                    object next = i < path.Length - 1 ? property.GetValue(target, null) ?? Activator.CreateInstance(property.PropertyType) : ConvertValue(Params[key], property.PropertyType);
                    property.SetValue(target, next, null);
                    target = next;
                }
            }
            if (found) {
                value = instance;
                string[] messages = dataBind.Validate ? ValidatorRunner.GetErrors(instance) : new string[0];
                if (messages.Length > 0) {
                    errors[instance] = messages;
                }
            }
            return found;
        }

        static object ConvertValue(string text, Type type) {
            return text == "" ? null : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        public bool HasValidationError(object instance) {
            return errors.ContainsKey(instance);
        }

        public string[] GetErrorSummary(object instance) {
            string[] messages;
            errors.TryGetValue(instance, out messages);
            return messages;
        }

        /// <summary>Picks the view to render after the action: a name in the controller's folder, or "/folder/name".</summary>
        public void RenderView(string name) {
            view = name;
        }

        public void RenderText(string text) {
            context.Response.Write(text);
            done = true;
        }

        public void CancelView() {
            done = true;
        }

        public void RedirectToAction(string action, params string[] query) {
            Redirect("/" + name + "/" + action + ".rails" + (query.Length > 0 ? "?" + string.Join("&", query) : ""));
        }

        public void RedirectToAction(string action, IDictionary query) {
            List<string> pairs = new List<string>();
            foreach (DictionaryEntry entry in query) {
                pairs.Add(HttpUtility.UrlEncode(entry.Key.ToString()) + "=" + HttpUtility.UrlEncode(Convert.ToString(entry.Value)));
            }
            RedirectToAction(action, pairs.ToArray());
        }

        public void RedirectToReferer() {
            Redirect(context.Request.UrlReferrer.ToString());
        }

        void Redirect(string url) {
            context.Response.Redirect(url, false);
            done = true;
        }

        string Render(string view, IDictionary variables) {
            string path = Path.Combine(HttpRuntime.AppDomainAppPath, "Views" + view.ToLowerInvariant() + ".vm");
            return Substitute(File.ReadAllText(path), variables);
        }

        /// <summary>Fills each #foreach body once per item and each reference with its value; null prints nothing.</summary>
        static string Substitute(string template, IDictionary variables) {
            return Token.Replace(template, match => {
                if (!match.Groups[1].Success) {
                    // A reference with no value prints nothing, with or without the ! sign,
                    // whereas NVelocity prints an unresolved $name as written and stays silent
                    // only for $!name.
                    return Convert.ToString(Resolve(match.Groups[4].Value, variables), CultureInfo.InvariantCulture);
                }
                StringBuilder output = new StringBuilder();
                foreach (object item in (Resolve(match.Groups[2].Value, variables) as IEnumerable) ?? new object[0]) {
                    variables[match.Groups[1].Value] = item;
                    output.Append(Substitute(match.Groups[3].Value, variables));
                }
                return output.ToString();
            });
        }

        static object Resolve(string path, IDictionary variables) {
            object value = variables;
            foreach (string part in path.Split('.')) {
                if (value is IDictionary) {
                    value = ((IDictionary)value)[part];
                } else if (value != null) {
                    PropertyInfo property = value.GetType().GetProperty(part, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
                    value = property == null ? null : property.GetValue(value, null);
                }
            }
            return value;
        }
    }

    /// <summary>
    /// Empty here because this stub's Controller already binds action parameters; in MonoRail, that
    /// binding is what SmartDispatcherController adds to Controller.
    /// </summary>
    public abstract class SmartDispatcherController : Controller {
    }
}

namespace Castle.MonoRail.Framework.Helpers {
    /// <summary>The page of the list that the request's "page" value names (from 1).</summary>
    public class PaginationHelper : IEnumerable {
        IList list;
        int pageSize;

        public int CurrentIndex { get; private set; }

        public int LastIndex { get; private set; }

        public int NextIndex {
            get { return Math.Min(CurrentIndex + 1, LastIndex); }
        }

        /// <summary>
        /// Offers only CurrentIndex, LastIndex and NextIndex, fewer members than the paginated page
        /// that MonoRail returns.
        /// </summary>
        public static PaginationHelper CreatePagination(Controller controller, IList list, int pageSize) {
            int page;
            int.TryParse(controller.Params["page"], out page);
            PaginationHelper helper = new PaginationHelper { list = list, pageSize = pageSize, LastIndex = Math.Max(1, (list.Count + pageSize - 1) / pageSize) };
            helper.CurrentIndex = Math.Min(Math.Max(page, 1), helper.LastIndex);
            return helper;
        }

        public IEnumerator GetEnumerator() {
            for (int i = (CurrentIndex - 1) * pageSize; i < Math.Min(list.Count, CurrentIndex * pageSize); i++) {
                yield return list[i];
            }
        }
    }
}
