/*
 * Looks up entity display names and hosting-parent property paths through Information Service
 * queries, and keeps the results in static caches shared by all callers. Each public lookup checks
 * its cache under syncRoot, runs the query outside the lock when needed, then reads the cache
 * again under the lock. Two threads may both miss and both query. Results are stored through the
 * indexer, so the second write replaces the first instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ValteMex.Orion.Web.InformationService;

namespace ValteMex.Orion.Web.Containers
{
	public class EntityHelper
	{

		private struct EntityData
		{
			private string name;
			private string namePlural;
			public string Name { get { return name; } set { this.name = value; } }
			/// <summary>
			/// Falls back to the singular name when the plural is null or empty.
			/// </summary>
			public string NamePlural { get { return (string.IsNullOrEmpty(namePlural) ? name : namePlural); } set { this.namePlural = value; } }
		}

		private struct EntityRelationship
		{
			public string ChildEntity { get; set; }
			public string ParentEntity { get; set; }
			public string ParentPropertyName { get; set; }
		}

		private static Dictionary<string, EntityData> cache = new Dictionary<string, EntityData>();
		/// <summary>
		/// Maps a child entity type to its hosting relationship; LoadRelationshipData fills it all
		/// at once.
		/// </summary>
		private static Dictionary<string, EntityRelationship> relationshipCache = new Dictionary<string, EntityRelationship>(); 
		private static object syncRoot = new object();

		public static string GetEntityName(string entity)
		{
			bool needLoad;
			lock (syncRoot)
			{
				needLoad = !cache.ContainsKey(entity);
			}

			// A name the query does not find is never cached, so each later call for it queries
			// again and returns null.
			if (needLoad)
				LoadData(entity);

			lock (syncRoot)
			{
				if (cache.ContainsKey(entity))
					return cache[entity].Name;

				return null;
			}
		}

		public static string[] GetEntityParentPropertyNames(string entity)
		{
			bool needLoad;
			lock (syncRoot)
			{
				// Loaded only while empty; an empty query result leaves it empty, and the next
				// call queries again.
				needLoad = relationshipCache.Count == 0;
			}

			if (needLoad)
				LoadRelationshipData();

			lock (syncRoot)
			{
				var result = new List<string>();
			    var path = String.Empty;
				var currentEntity = entity;

			    // Walks from the entity up through its hosting parents, extending a dotted path at
			    // each step. For example, if A is hosted through property Node by B, and B through
			    // Host by C, the result is [Node, Node.Host]. An entity with no hosting entry
			    // gives an empty array.
			    while (relationshipCache.ContainsKey(currentEntity))
			    {
			        result.Add(path + relationshipCache[currentEntity].ParentPropertyName);
			        path += relationshipCache[currentEntity].ParentPropertyName + ".";
                    currentEntity = relationshipCache[currentEntity].ParentEntity;
			    }
                
                return result.ToArray();
			}
		}

		public static string GetEntityNamePlural(string entity)
		{
			bool needLoad;

			lock (syncRoot)
			{
				needLoad = !cache.ContainsKey(entity);
			}

			if (needLoad)
				LoadData(entity);

			lock (syncRoot)
			{
				if (cache.ContainsKey(entity))
					return cache[entity].NamePlural;

				return null;
			}
		}


		public static int GetIdFromUri(string uri)
		{
            if (uri == null)
            {
                return 0;
            }
            // The ID is the text after the last '='. "Nodes/NodeID=42" yields 42, while a URI
            // without '=' or with a non-numeric tail yields 0.
            string[] array = uri.Split(new char[] { '=' });
            if (array.Length < 2)
            {
                return 0;
            }
            int result = 0;
            int.TryParse(array[array.Length - 1], out result);
            return result;
		}

		private static void LoadData(string entity)
		{
            DataTable data;

            using (InformationServiceProxy proxy = InformationServiceProxy.CreateV3())
            {
                // Single quotes in the name are doubled before the name is placed inside the
                // quoted literal.
                data = proxy.Query(string.Format(@"SELECT DisplayName, DisplayNamePlural
                                        FROM Metadata.Entity
                                        WHERE FullName = '{0}'", entity.Replace("'", "''")));
            }

			if (data != null && data.Rows.Count > 0)
			{
				var entityData = new EntityData()
				{
					Name = data.Rows[0]["DisplayName"].ToString(),
					NamePlural = data.Rows[0]["DisplayNamePlural"].ToString()
				};
				lock (syncRoot)
				{
					cache[entity] = entityData;
				}
			}
		}

        private static void LoadRelationshipData()
        {
            DataTable data;

            using (InformationServiceProxy proxy = InformationServiceProxy.CreateV3())
            {
                data = proxy.Query(@"SELECT e.Type, r.SourceType, r.TargetPropertyName 
FROM Metadata.Entity e
INNER JOIN Metadata.Relationship r ON e.Type = r.TargetType 
WHERE e.BaseType='System.ManagedEntity' AND r.BaseType='System.Hosting'");
            }

            if ((data != null) && (data.Rows.Count > 0))
            {
                foreach (DataRow row in data.Rows)
                {
                    var relationship = new EntityRelationship()
                    {
                        ChildEntity = row["Type"].ToString(),
                        ParentEntity = row["SourceType"].ToString(),
                        ParentPropertyName = row["TargetPropertyName"].ToString()
                    };

                    lock (syncRoot)
                    {
                        relationshipCache[relationship.ChildEntity] = relationship;
                    }
                }
            }
        }
	}
}
