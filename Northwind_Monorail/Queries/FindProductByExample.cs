/*
 * Finds products that match an example Product by name and supplier. CreateQuery builds an HQL
 * query whose where clause holds only the filters the example sets, then binds their parameters.
 * InternalExecute runs that query and turns the result list into an array of Product.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using NHibernate;
using Northwind_Monorail.Models;
using Castle.ActiveRecord;
using Castle.ActiveRecord.Framework;
using System.Collections;

namespace Northwind_Monorail.Queries {
    public class FindProductByExample : ActiveRecordBaseQuery {
        private Product product = new Product();

        public FindProductByExample(Northwind_Monorail.Models.Product product) : base(typeof(ActiveRecordBase)) {
            this.product = product;
        }

        protected override IQuery CreateQuery(ISession session) {
            //constroi a String SQL
            string query = string.Format("from Product produto",
                                         typeof(Product).Name);

            string condicao = "";

            if (product.Name != null && product.Name.Length > 0) {
                condicao += "produto.Name like :Name";
            }

            // Supplier is read with no null check, so the example must carry one; an id of 0 or
            // below adds no supplier filter.
            if (product.Supplier.Id > 0) {
                if (condicao.Length > 0) {
                    condicao += " and ";
                }
                condicao += "produto.Supplier.Id = :SupplierID";
            }

            if (condicao.Length > 0) {
                condicao = " where " + condicao;
            }

            // With neither filter set, the text is just the from clause and every product is
            // returned.
            IQuery hqlQuery = session.CreateQuery(query + " " + condicao);

            // These tests must match the ones that built the where clause, so that each bound name
            // exists in the query text.
            if (product.Name != null && product.Name.Length > 0) {
                // The % on both sides makes the pattern match the name anywhere.
                hqlQuery.SetString("Name", "%" + product.Name + "%");
            }

            if (product.Supplier.Id > 0) {
                hqlQuery.SetString("SupplierID", product.Supplier.Id.ToString());
            }

            return hqlQuery;
        }

        protected override object InternalExecute(ISession session) {
            IQuery hqlQuery = CreateQuery(session);
            // BuildArray turns the untyped list into an array of Product.
            object resultado = SupportingUtils.BuildArray(typeof(Product), hqlQuery.List());

            return resultado;
        }
    }
}
