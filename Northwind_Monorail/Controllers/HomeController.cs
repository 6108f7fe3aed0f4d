/*
 * Serves a paged, sorted product list as JSON text, optionally narrowed to products whose Name
 * starts with a filter string. One set of criteria drives both the page slice and the total count,
 * so a grid can show one page alongside the overall number of matches.
 */
using System;
using Castle.MonoRail.Framework.Helpers;
using Castle.MonoRail.Framework;
using Castle.Monorail.JSONSupport;
using Northwind_Monorail.Models;
using NHibernate.Criterion;

namespace Northwind_Monorail.Controllers {
    [Layout("default")]
    public class HomeController : SmartDispatcherController {
        public void Index() {
        }

            /// <summary>
            /// Returns up to limit rows beginning at offset start. Any dir other than "asc",
            /// compared case-insensitively, sorts descending; for example "DESC" or "down" both
            /// give descending. dir must not be null.
            /// </summary>
            public void List(int limit, int start, string dir, string sort, string filter) {
            Product[] products;
            int totalCount;

            if (String.IsNullOrEmpty(filter)) {
                products = Product.SlicedFindAll(start, limit, new Order[] { new Order(sort, (dir.ToLower() == "asc")) }, new ICriterion[0]);
                // Without a filter, the count loads every product and takes the array length.
                totalCount = Product.FindAll().Length;

            } else {
                Order[] order = {
							        new Order(sort, (dir.ToLower() == "asc"))
						        };

                ICriterion[] expressions = {
							                   Expression.Like("Name", filter, MatchMode.Start),
						                   };

                products = Product.SlicedFindAll(start, limit, order, expressions);
                totalCount = Product.FindAll(typeof(Product), new Order[0], expressions).Length;
            }

            JSONHelper json = new JSONHelper();

            // The count is written inside quotes, so it reaches the client as a JSON string, for
            // example "totalCount": "77".
            this.RenderText("{\"totalCount\": \"" + totalCount + "\", \"products\":" + json.ToJSON(products) + "}");
        }
    }
}
