/*
 * Builds an HQL query over Product that filters by any field the example product sets, then
 * returns the matches as a Product array. InternalExecute calls CreateQuery, which builds the
 * where clause and binds its parameters under the same conditions.
 */
using System;
using Castle.ActiveRecord;
using Castle.ActiveRecord.Framework;
using Northwind_Monorail.Models;
using NHibernate;
using NHibernate.Criterion;

namespace GettingStartedSample.Queries
{
	/// <summary>
	/// Statement Query usage.
	/// </summary>
	public class FindProductByExample : ActiveRecordBaseQuery
	{
		Product product = new Product();

		public FindProductByExample( Product product ) : base(
			typeof(ActiveRecordBase))
		{
			this.product = product;
		} 

		protected override NHibernate.IQuery CreateQuery( NHibernate.ISession session )
		{
			// Produz os campos de SELECT
			string selectClause = string.Format( "from Product produto", typeof(Product).Name);

			// Produz o WHERE
			string whereClause = "";

			// A name filter applies only when Name is non-null and non-empty.
			if(product.Name != null)
				if ( product.Name.Length > 0)
				{
					whereClause += "produto.Name like :Name";
				}

			// Supplier filtering applies only for an Id above 0, joined with " and " when a name
			// filter is already present.
			if( product.Supplier.Id > 0 )
			{
				if( whereClause.Length > 0 )
					whereClause += " and ";
				whereClause += "produto.Supplier.Id = :SupplierID";
			}

			// With no filters, no " where " is added and every product is returned.
			if( whereClause.Length > 0 )
			{ 
				whereClause = " where " + whereClause;
			}
                    
			// Cria e configura os parametros de Query
			// Parametros string
			IQuery query = session.CreateQuery( selectClause + " " + whereClause );
			if (product.Name != null)
				if (product.Name.Length > 0)
				{
					// Wraps the name in % for a substring match. For example, "chai" binds as
					// "%chai%".
					query.SetString("Name", "%" + product.Name + "%");
				}

			if( product.Supplier.Id > 0 )
			{
				query.SetString( "SupplierID" ,product.Supplier.Id.ToString() );
			}

			return query;
		}

		protected override object InternalExecute( NHibernate.ISession session )
		{
			// BuildArray turns the untyped query result list into a Product array.
			IQuery query = CreateQuery( session );
                
			// Retorna o Array do objeto em questão
			object ret = Castle.ActiveRecord.Framework.SupportingUtils.BuildArray(
				typeof(Product),
				query.List() );

			return ret;
		}
	}
}
