/*
 * Holds one node of a reference tree: a reference, its child nodes, a data-reference flag, an
 * optional display name and a node type. Every value is set through the constructors or the
 * settable properties.
 */
namespace Infragistics.WebUI.CalcEngine
{


	public class ReferenceNode
	{
		IUltraCalcReference reference;
		ReferenceNode[] childReferences;
		bool isDataReference;
		string displayName;
		ReferenceNodeType referenceNodeType;

		
		#region Constructors


		public ReferenceNode()			
		{
		}
		
		/// <summary>
		/// The shorter constructors chain to the full one with a null display name and
		/// ReferenceNodeType.Control.
		/// </summary>
		public ReferenceNode( IUltraCalcReference reference, ReferenceNode[] childReferences, bool isDataReference )
			: this( reference, childReferences, isDataReference, null )
		{
		}
		
		public ReferenceNode( IUltraCalcReference reference, ReferenceNode[] childReferences, bool isDataReference, string displayName )
		 : this( reference, childReferences, isDataReference, displayName, ReferenceNodeType.Control )
		{
		}
		
		public ReferenceNode( IUltraCalcReference reference, ReferenceNode[] childReferences, bool isDataReference, string displayName, ReferenceNodeType referenceNodeType )
		{
			this.reference = reference;
			this.childReferences = childReferences;
			this.isDataReference = isDataReference;
			this.displayName = displayName;
			this.referenceNodeType = referenceNodeType;
		}


		#endregion //Constructors

							
		#region Properties

		public IUltraCalcReference Reference
		{
			get 
			{
				return this.reference;
			}
			set 
			{
				this.reference = value;
			}
		}

		public ReferenceNode[] ChildReferences
		{
			get 
			{
				return this.childReferences;
			}
			set 
			{
				this.childReferences = value;
			}
		}

		public bool IsDataReference
		{
			get
			{
				return isDataReference;
			}
			set
			{
				isDataReference = value;
			}
		}
		
		public string DisplayName
		{
			get
			{
				return displayName;
			}
			set
			{
				displayName = value;
			}
		}

		/// <summary>
		/// Prefers the explicit display name, then the reference's ElementName, and returns null
		/// when neither is set.
		/// </summary>
		public string DisplayNameResolved
		{
			get
			{
				if ( this.displayName != null )
					return this.displayName;
				
				if ( this.reference != null )
					return this.reference.ElementName;

				return null;
			}
		}

		public ReferenceNodeType ReferenceNodeType
		{
			get
			{
				return referenceNodeType;
			}
			set
			{
				referenceNodeType = value;
			}
		}

		#endregion //Properties
	}
}
