using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using System.Linq.Expressions;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.AccessControl;

namespace Evtaria.DataAccess.EA
{

    /// <summary>
    /// Helper class for adding Entity Scopes
    /// </summary>
    public class EntityScope
    {
        /// <summary>
        /// Create a new instance of the EntityScope class
        /// </summary>
        /// <param name="entityID"></param>
        /// <param name="type"></param>
        /// <param name="scopeID"></param>
        public EntityScope(int entityID, ScopeTypes type, int scopeID)
        {
            EntityID = entityID;
            ScopeType = type;
            ScopeID = scopeID;
        }

        /// <summary>
        /// Entity ID of Scope - Where to apply
        /// </summary>
        /// <remarks>E.g. Module, Notification Device</remarks>
        public int EntityID { get; set; }
        /// <summary>
        /// The Scope Type
        /// </summary>
        public ScopeTypes ScopeType { get; set; }
        /// <summary>
        /// The ID of scope
        /// </summary>
        public int ScopeID { get; set; }
    }

    /// <summary>
    /// Manager for Entity Scopes including functions for adding, removing and retrieving scopes
    /// </summary>
    public class EntityScopeDataManager : BaseDataManager
    {
        /// <summary>
        /// Adds a scope (e.g. Contact, Contact Group) to an entity (e.g. Notification), unless it already exists
        /// </summary>
        /// <param name="context">data context</param>
        /// <param name="scope">Scope to add</param>
        /// <remarks>Generic run time scope type dependent support</remarks>
        public static void AddScope<T>(MMEADataContext context, EntityScope scope)
            where T : class, IEntityScope, new()
        {
            // GetTable(Type) returns the untyped ITable; the cast yields null, not an exception,
            // when the runtime type is not Table<T>, so the null check below carries the failure.
            Table<T> table = context.GetTable(typeof(T)) as Table<T>;
            
            if (table == null)
            {
                throw new ArgumentException(
                    string.Format("The table of type '{0}' could not be found.", typeof(T)));
            }

            // A scope is identified by the triple of entity, scope ID and scope type; the same
            // scope ID under a different type counts as a separate scope.
            if (table.Where(OnTable<T>(sc => scope.EntityID == sc.EntityID && scope.ScopeID == sc.ScopeID && (int) scope.ScopeType == sc.ScopeType))
                .FirstOrDefault() != null)
            {
                // Duplicates are skipped silently, so calling this twice for the same triple
                // leaves a single row.
                return;
            }

            // Only queued; nothing is written until the caller runs SubmitChanges on the same
            // context, and an unsubmitted earlier add is not seen by the existence check above.
            table.InsertOnSubmit(CreateScope<T>(scope));
        }

        /// <summary>
        /// Copies the three keys onto a new row of the mapped type; the enum is stored as its int
        /// value.
        /// </summary>
        private static T CreateScope<T>(EntityScope scope) 
            where T : IEntityScope, new()
        {
            T sc = new T();
            sc.EntityID = scope.EntityID;
            sc.ScopeType = (int) scope.ScopeType;
            sc.ScopeID = scope.ScopeID;

            return sc;
        }
        
        /// <summary>
        /// Removes a previouslly added scope from an object
        /// </summary>
        /// <param name="context">data context</param>
        /// <param name="nEntityID">ID of the entity to remove scopes from (e.g. ID of a Notification)</param>
        /// <param name="scopes">Scopes to remove</param>
        public static void RemoveScope<T>(MMEADataContext context, int nEntityID, params EntityScope[] scopes)
            where T : class, IEntityScope, new()
        {
            Table<T> table = context.GetTable(typeof(T)) as Table<T>;
            if (table == null)
            {
                throw new ArgumentException(
                    string.Format("The table of type '{0}' could not be found.", typeof(T)));
            }
            

            // Deferred query; enumerating it below hits the database, and each Where built on it
            // is another query.
            IQueryable<T> entityScopes = table.Where(OnTable<T>(sc => sc.EntityID == nEntityID));

            IEnumerable<T> entityScopesToDelete = null;
            // Each pass overwrites entityScopesToDelete, so after the loop it holds only the rows
            // matching the scope ID and type of the last row enumerated. The scopes argument is
            // never read.
            foreach (T sc in entityScopes)
            {
                entityScopesToDelete = entityScopes.Where(OnTable<T>(s => s.ScopeID == sc.ScopeID && s.ScopeType == sc.ScopeType));
            }

            // Stays null when the entity has no scope rows, so nothing is deleted. Count() runs
            // one more query.
            if (entityScopesToDelete != null && entityScopesToDelete.Count() > 0)
            {
                // Queued only; the caller must call SubmitChanges.
                table.DeleteAllOnSubmit(entityScopesToDelete);
            }
            return;
        }
        
        /// <summary>
        /// Retrieves the scopes of an entity, optionally filtered by scope type
        /// </summary>
        /// <param name="context">data context</param>
        /// <param name="nEntityID">ID of the entity</param>
        /// <param name="type">Optional scope type</param>
        /// <returns>List of scope objects</returns>
        public static IEnumerable<T> GetScopes<T>(MMEADataContext context, int nEntityID, ScopeTypes? type = null)
            where T : class, IEntityScope, new()
        {
            Table<T> table = context.GetTable(typeof(T)) as Table<T>;
            if (table == null)
            {
                throw new ArgumentException(
                    string.Format("Table of Type '{0}' could not be found.", typeof(T)));
            }

            IQueryable<T> scopes = table.Where(OnTable<T>(sc => sc.EntityID == nEntityID));
            if (type != null)
            {
                // Filters on the stored int value of the enum; a null type returns scopes of every
                // type.
                scopes = scopes.Where(OnTable<T>(sc => sc.ScopeType == (int)type));
            }

            // Materialised here so the result stays usable after the context is disposed.
            return scopes.ToList();
        }

        /// <summary>
        /// LINQ to SQL maps the columns of the scope table, not the members of IEntityScope, so the
        /// condition is turned to the table type's own members before it is sent.
        /// </summary>
        private static Expression<Func<T, bool>> OnTable<T>(Expression<Func<T, bool>> condition)
            where T : class, IEntityScope
        {
            return (Expression<Func<T, bool>>)new ScopeMemberMapper(typeof(T)).Visit(condition);
        }

        private class ScopeMemberMapper : ExpressionVisitor
        {
            private readonly Type m_tableType;

            public ScopeMemberMapper(Type tableType)
            {
                m_tableType = tableType;
            }

            protected override Expression VisitMember(MemberExpression node)
            {
                if (node.Member.DeclaringType == typeof(IEntityScope) && node.Expression != null && node.Expression.Type == m_tableType)
                {
                    return Expression.Property(Visit(node.Expression), m_tableType.GetProperty(node.Member.Name));
                }
                return base.VisitMember(node);
            }
        }
    }
}
