// Stand-in for Castle ActiveRecord, which no registry serves: only the members this application
// calls, written from its callers. It persists for real through NHibernate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Xml;
using Castle.ActiveRecord.Framework;
using Castle.Components.Validator;
using NHibernate;
using NHibernate.Criterion;

namespace Castle.ActiveRecord {
    [AttributeUsage(AttributeTargets.Class)]
    public class ActiveRecordAttribute : Attribute {
        public readonly string Table;

        public ActiveRecordAttribute(string table) {
            Table = table;
        }
    }

    /// <summary>A mapped property: the NHibernate mapping element and its column.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public abstract class ColumnAttribute : Attribute {
        public readonly string Element, Column;

        protected ColumnAttribute(string element, string column) {
            Element = element;
            Column = column;
        }
    }

    public class PrimaryKeyAttribute : ColumnAttribute {
        public PrimaryKeyAttribute(string column) : base("id", column) { }
    }

    public class PropertyAttribute : ColumnAttribute {
        public PropertyAttribute(string column) : base("property", column) { }
    }

    public class BelongsToAttribute : ColumnAttribute {
        public BelongsToAttribute(string column) : base("many-to-one", column) { }
    }

    public static class ActiveRecordStarter {
        internal static ISessionFactory Factory;

        /// <summary>Maps each type from its attributes (no lazy loading, native ids) and opens the session factory.</summary>
        public static void Initialize(IConfigurationSource source, params Type[] types) {
            NHibernate.Cfg.Configuration configuration = new NHibernate.Cfg.Configuration();
            configuration.SetProperties(source.Properties);
            foreach (Type type in types) {
                string members = "";
                foreach (PropertyInfo property in type.GetProperties().OrderBy(p => !p.IsDefined(typeof(PrimaryKeyAttribute), true))) {
                    ColumnAttribute column = (ColumnAttribute)Attribute.GetCustomAttribute(property, typeof(ColumnAttribute));
                    if (column != null) {
                        members += string.Format("<{0} name=\"{1}\" column=\"{2}\">{3}</{0}>", column.Element, property.Name, column.Column,
                            column is PrimaryKeyAttribute ? "<generator class=\"native\"/>" : "");
                    }
                }
                configuration.AddXml(string.Format(
                    "<hibernate-mapping xmlns=\"urn:nhibernate-mapping-2.2\"><class name=\"{0}, {1}\" table=\"{2}\" lazy=\"false\">{3}</class></hibernate-mapping>",
                    type.FullName, type.Assembly.GetName().Name, ((ActiveRecordAttribute)Attribute.GetCustomAttribute(type, typeof(ActiveRecordAttribute))).Table, members));
            }
            Factory = configuration.BuildSessionFactory();
        }
    }

    public abstract class ActiveRecordBase {
        /// <summary>Runs the work in a session and transaction of its own.</summary>
        internal static object Execute(Func<ISession, object> work) {
            using (ISession session = ActiveRecordStarter.Factory.OpenSession())
            using (ITransaction transaction = session.BeginTransaction()) {
                object result = work(session);
                transaction.Commit();
                return result;
            }
        }

        /// <summary>The rows that match, as an array of the type; a maxResults of 0 takes them all.</summary>
        protected static Array SlicedFindAll(Type type, int firstResult, int maxResults, Order[] orders, ICriterion[] criteria) {
            return (Array)Execute(session => {
                ICriteria query = session.CreateCriteria(type).SetFirstResult(firstResult);
                if (maxResults > 0) {
                    query.SetMaxResults(maxResults);
                }
                foreach (Order order in orders) {
                    query.AddOrder(order);
                }
                foreach (ICriterion criterion in criteria) {
                    query.Add(criterion);
                }
                return SupportingUtils.BuildArray(type, query.List());
            });
        }

        public static Array FindAll(Type type) {
            return FindAll(type, new Order[0], new ICriterion[0]);
        }

        public static Array FindAll(Type type, Order[] orders, ICriterion[] criteria) {
            return SlicedFindAll(type, 0, 0, orders, criteria);
        }

        public static object FindByPrimaryKey(Type type, object id) {
            // Gives null when no row has this id, as NHibernate's ISession.Get does; Castle
            // ActiveRecord's two-argument FindByPrimaryKey throws a NotFoundException instead.
            return Execute(session => session.Get(type, id));
        }

        public static object ExecuteQuery(ActiveRecordBaseQuery query) {
            return Execute(query.Execute);
        }

        public virtual void Create() {
            Execute(session => session.Save(this));
        }

        public virtual void Save() {
            Execute(session => { session.SaveOrUpdate(this); return null; });
        }

        public virtual void Update() {
            Execute(session => { session.Update(this); return null; });
        }

        public virtual void Delete() {
            Execute(session => { session.Delete(this); return null; });
        }
    }

    public abstract class ActiveRecordBase<T> : ActiveRecordBase {
        public static T[] SlicedFindAll(int firstResult, int maxResults, Order[] orders, ICriterion[] criteria) {
            return (T[])SlicedFindAll(typeof(T), firstResult, maxResults, orders, criteria);
        }
    }

    /// <summary>Checks the instance's Validate* attributes before it is written.</summary>
    public abstract class ActiveRecordValidationBase<T> : ActiveRecordBase<T> {
        public override void Create() {
            Validate();
            base.Create();
        }

        public override void Save() {
            Validate();
            base.Save();
        }

        public override void Update() {
            Validate();
            base.Update();
        }

        void Validate() {
            string[] errors = ValidatorRunner.GetErrors(this);
            if (errors.Length > 0) {
                // Throws InvalidOperationException with the messages joined by spaces, where
                // Castle ActiveRecord raises its own validation exception type.
                throw new InvalidOperationException(string.Join(" ", errors));
            }
        }
    }
}

namespace Castle.ActiveRecord.Framework {
    public interface IConfigurationSource {
        IDictionary<string, string> Properties { get; }
    }

    public abstract class ActiveRecordBaseQuery {
        /// <summary>
        /// Ignores the root type, which Castle ActiveRecord keeps on the query to pick the session
        /// it runs in.
        /// </summary>
        protected ActiveRecordBaseQuery(Type rootType) { }

        protected abstract IQuery CreateQuery(ISession session);

        protected abstract object InternalExecute(ISession session);

        internal object Execute(ISession session) {
            return InternalExecute(session);
        }
    }

    public static class SupportingUtils {
        public static Array BuildArray(Type type, IList list) {
            Array array = Array.CreateInstance(type, list.Count);
            list.CopyTo(array, 0);
            return array;
        }
    }
}

namespace Castle.ActiveRecord.Framework.Config {
    /// <summary>Reads Web.config's &lt;activerecord&gt;&lt;config&gt;&lt;add key value/&gt; section into NHibernate properties.</summary>
    public class ActiveRecordSectionHandler : IConfigurationSectionHandler, IConfigurationSource {
        readonly IDictionary<string, string> properties = new Dictionary<string, string>();

        public static IConfigurationSource Instance {
            get { return (IConfigurationSource)ConfigurationManager.GetSection("activerecord"); }
        }

        public IDictionary<string, string> Properties {
            get { return properties; }
        }

        public object Create(object parent, object configContext, XmlNode section) {
            foreach (XmlElement add in section.SelectNodes("config/add")) {
                properties[add.GetAttribute("key")] = add.GetAttribute("value");
            }
            return this;
        }
    }
}
