/*
 * Models a class map applied inside a policy map instance. Its ConfigIndex comes from the wrapped
 * ClassMap and its ParentObjectsIndex from the parent policy map instance. A nested policy map
 * instance can be attached beneath it.
 */
using System;

namespace ValteMex.Orion.NetFlow.CBQoS.Parser
{
	class ClassMapInstanceInfo : QosObject, IPolicyMapInstanceParent
	{
		// Properties
		public PolicyMapInstanceInfo ParentPolicyMapInstance { get; set; }
		public ClassMapInfo ClassMap { get; private set; }
		public override uint ConfigIndex { get { return this.ClassMap.ConfigIndex; } }
		/// <summary>
		/// Reading this before ParentPolicyMapInstance is assigned dereferences null and throws.
		/// </summary>
		public override uint ParentObjectsIndex { get { return this.ParentPolicyMapInstance.ObjectsIndex; } }
		public PolicyMapInstanceInfo NestedPolicyMapInstance { get; private set; }

		// Constructor
		public ClassMapInstanceInfo( PolicyRoot policyRoot, uint objectsIndex, ClassMapInfo classMap )
			: base( policyRoot, objectsIndex )
		{
			if ( classMap == null )
				throw new ArgumentNullException( "classMap" );

			this.ClassMap = classMap;
			this.NestedPolicyMapInstance = null;
		}


		#region IPolicyMapInstanceParent Members

		public PolicyRoot GetPolicyRoot( )
		{
			return this.PolicyRoot;
		}


		public void AttachPolicyMapInstance( PolicyMapInstanceInfo policyMapInstance )
		{
			if ( policyMapInstance == null )
				throw new ArgumentNullException( "policyMapInstance" );

			// Links both directions and registers the nested instance with the shared PolicyRoot;
			// calling again replaces the nested reference.
			this.NestedPolicyMapInstance = policyMapInstance;
			policyMapInstance.ParentClassMap = this;
			this.PolicyRoot.AddNestedPolicyMapInstance( policyMapInstance );
		}

		#endregion
	}
}
