/*
 * Provides the shared behavior for calculation references that sit in a parent chain. Each
 * reference has a parent and an element name, and its absolute name and a lazily cached parsed
 * form are built from these. Text references become reference objects by parsing them into tuples
 * and walking those tuples one step at a time, from this reference or from the root. Each step
 * calls the abstract find methods that subclasses supply. Anchored results are wrapped in
 * RefUnAnchored so the parsed text can be attached as their relative reference, and failures come
 * back as UltraCalcReferenceError objects rather than exceptions.
 */
namespace Infragistics.WebUI.CalcEngine
{
	using System;
	using System.Collections;
	using Infragistics.WebUI.Shared;
	using Infragistics.WebUI.CalcEngine;
	
	public abstract class RefBase : IUltraCalcReference
	{
		#region Constructors
		/// <summary>
		/// formulaStates backs RecalcDeferred and RecalcVisible and starts at its type's default
		/// value.
		/// </summary>
		public RefBase()
		{
			this.formulaStates = default(UltraCalcFormulaStates);
		}
		#endregion //Constructors

		#region Properties

		public virtual object Context
		{
			get
			{
				return null;
			}
		}

		public virtual bool IsAnchored
		{
			get
			{
				return true;
			}
		}

		public virtual bool IsRange
		{
			get
			{
				return false;
			}
		}

		public virtual RefBase WrappedReference
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Built on first read from AbsoluteName through CreateParsedReference and cached in rp.
		/// Assigning a value replaces the cache, and later reads return the assigned parser instead
		/// of reparsing.
		/// </summary>
		public virtual RefParser ParsedReference
		{
			get
			{
				if ( this.rp == null ) 
				{
					this.rp = this.CreateParsedReference();
				}

				return this.rp;
			}
			set
			{
				this.rp = value;
			}
		}

		/// <summary>
		/// For this base type the relative reference is just the parsed reference, and assigning
		/// one throws. Because of this, CreateReference and ResolveReference wrap an anchored
		/// result in RefUnAnchored before setting it.
		/// </summary>
		public virtual RefParser RelativeReference
		{
			get
			{
				return this.ParsedReference;
			}
			set
			{
				throw new UltraCalcException( UCSR.GetString( "Error_AnchoredReference", this.GetType().ToString() + " " + this.ElementName ) );
			}
		}

		#endregion //Properties

		#region Methods

		#region Abstract

		public abstract RefBase BaseParent {get;} 

		public abstract IUltraCalcReference FindItem( string name );
		
		public abstract IUltraCalcReference FindAll( string name );

		public abstract IUltraCalcReference FindSummaryItem( string name );

		public abstract IUltraCalcReference FindItem( string name, string index );

		public abstract IUltraCalcReference FindItem( string name, int index, bool isRelative );

		public abstract string ElementName {get;}
 
		#endregion //Abstract
			
		#region Finds

		/// <summary>
		/// Climbs one BaseParent per call, so the recursion ends only where a type overrides this
		/// method. CreateReference treats a root that is this same instance as already being at the
		/// top.
		/// </summary>
		protected virtual RefBase FindRoot()
		{
			return this.BaseParent.FindRoot();
		}

		public virtual RefBase FindParent()
		{
			return this.BaseParent;
		}

		public virtual IUltraCalcReferenceCollection ScopedReferences( RefParser scopeRP )
		{
			throw new UltraCalcException( UCSR.GetString( "Error_ReferenceNotEumerable", this.GetType().ToString() + " " + this.ElementName ) );
		}

		/// <summary>
		/// Starts the tuple walk at this reference, using the tuple order of buildRP.
		/// </summary>
		protected virtual IUltraCalcReference BuildReference( RefParser buildRP, bool forceDataRef )
		{
			IEnumerator tupleEnum = buildRP.GetEnumerator();
			
			return this.RefLoop( this, tupleEnum, forceDataRef );
		}

		/// <summary>
		/// Applies each tuple to the reference reached so far: Parent steps up one level, and
		/// Identifier calls the find method that matches its scope. Example: the tuples Parent,
		/// then Identifier with Index scope 2, lead to FindParent() and then FindItem(name, 2,
		/// false) on that parent. A scoped Parent, an explicit this, an All scope before the last
		/// tuple, or an unknown type or scope ends the walk with an error that has no reference
		/// text; callers fill that text in.
		/// </summary>
		protected IUltraCalcReference RefLoop(RefBase start, IEnumerator tupleEnum, bool forceDataRef)
		{
			RefTuple tuple = null;
			IUltraCalcReference currRef = start;

			while ( tupleEnum.MoveNext() ) 
			{
				RefBase currRefBase = currRef as RefBase;
				tuple = (RefTuple)(tupleEnum.Current);

				switch ( tuple.Type ) 
				{
					case RefTuple.RefType.Parent:
						if ( tuple.Scope != RefTuple.RefScope.Any ) 
						{
							string error = UCSR.GetString("Error_UnexpectedScope", this.GetType().ToString() + " " + this.ElementName, tuple.Scope);
							return new UltraCalcReferenceError(null, error);
						} 

						currRef = currRefBase.FindParent();
						break;

					case RefTuple.RefType.ExplicitThis:
					{
						string error = UCSR.GetString("Error_ExplicitThis", this.GetType().ToString() + " " + this.ElementName);
						return new UltraCalcReferenceError(null, error);
					}
						
					case RefTuple.RefType.Identifier:
						switch ( tuple.Scope ) 
						{
							case RefTuple.RefScope.Any:
								currRef = currRefBase.FindItem(tuple.Name);
								break;

							case RefTuple.RefScope.All:
								if ( tuple.Last ) 
								{
									currRef = currRefBase.FindAll(tuple.Name);
								} 
								else
								{
									string error = UCSR.GetString("Error_ScopeAllNotLast", this.GetType().ToString() + " " + this.ElementName, tuple.Name);
									return new UltraCalcReferenceError(null, error);
								}
								break;

							case RefTuple.RefScope.SummaryValue:
								currRef = currRefBase.FindSummaryItem(tuple.Name);
								break;

							case RefTuple.RefScope.Identifier:
								currRef = currRefBase.FindItem(tuple.Name, tuple.ScopeID);
								break;

							case RefTuple.RefScope.Index:
								currRef = currRefBase.FindItem(tuple.Name, tuple.ScopeIndex, false);
								break;

							case RefTuple.RefScope.RelativeIndex:
								currRef = currRefBase.FindItem(tuple.Name, tuple.ScopeIndex, true);
								break;

							default:
							{
								string error = UCSR.GetString("Error_UnknownScope", this.GetType().ToString() + " " + this.ElementName, tuple.Scope);
								return new UltraCalcReferenceError(null, error);
							}
						}

						break;
                    
					default:
					{
						string error = UCSR.GetString("Error_UnknownRefType", this.GetType().ToString() + " " + this.ElementName, tuple.Type);
						return new UltraCalcReferenceError(null, error);
					}
				}

				// When data items are required and this step found something else, the same name
				// is looked up again on the previous reference with absolute index 0.
				if ( forceDataRef && !currRef.IsDataReference && !(currRef is UltraCalcReferenceError) ) 
				{
					currRef = currRefBase.FindItem(tuple.Name, 0, false);
				}

				// Stops so that later tuples are never applied to an error reference.
				if ( currRef is UltraCalcReferenceError ) 
				{
					break;
				}
			}
			
			return currRef;
		}
		
		#endregion //Finds
			
		#region Name

		/// <summary>
		/// Built recursively from the parent's name, a slash and this element name. For a chain
		/// root, a, b, the result is the root's AbsoluteName followed by /a/b.
		/// </summary>
		public virtual string AbsoluteName
		{
			get
			{
				return this.BaseParent.AbsoluteName + '/' + this.ElementName;
			}
		}

		public virtual string NormalizedAbsoluteName
		{
			get
			{
				return this.ParsedReference.ToString();
			}
		}

		#endregion Name
			
		#region Value

		/// <summary>
		/// By default a reference is read-only: reading gives an error value with code Value, and
		/// writing throws.
		/// </summary>
		public virtual UltraCalcValue Value
		{
			get
			{
				return new UltraCalcValue( new UltraCalcErrorValue( UltraCalcErrorCode.Value) );
			}
			set
			{
				throw new UltraCalcException( UCSR.GetString( "Error_ReadOnlyReference", this.GetType().ToString() + " " + this.ElementName) );
			}
		}
			
		#endregion //Value
			
		#region Formula

		//Default to read only usage.
		public virtual IUltraCalcFormula Formula
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Stored per instance in formulaStates, together with RecalcVisible.
		/// </summary>
		public virtual bool RecalcDeferred
		{
			get
			{
				return this.formulaStates.RecalcDeferred;
			}
			set
			{
				this.formulaStates.RecalcDeferred = value;
			}
		}

	
		public virtual bool RecalcVisible
		{
			get
			{
				return this.formulaStates.RecalcVisible;
			}
			set
			{
				this.formulaStates.RecalcVisible = value;
			}
		}

		#endregion //Formula
			
		#region Misc
		public virtual bool HasRelativeIndex
		{
			get
			{
				return false;
			}
		}

		public virtual bool HasAbsoluteIndex
		{
			get
			{
				return false;
			}
		}

		public virtual bool HasScopeAll 
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Only RefBase inputs are marked, and other kinds are ignored. The false argument differs
		/// from RefRange, which passes true.
		/// </summary>
		public virtual void MarkRelativeIndices( IUltraCalcReference inReference )
		{
			if ( !(inReference is RefBase ) ) 	   
				     
			{
				return;
			} 
		
			this.ParsedReference.MarkRelativeIndices( ((RefBase)inReference).ParsedReference, false );
		}			

		#endregion //Misc   
			
		#region Reference Creation


		/// <summary>
		/// Parses the text, sends fully qualified or rooted text to the root, and otherwise walks
		/// the tuples from here. The parsed text then becomes the result's relative reference. Any
		/// exception, including the one raised for text that yields no tuples, is returned as an
		/// error reference carrying the input text and the message.
		/// </summary>
		public virtual IUltraCalcReference CreateReference( string inReference ) 
		{
			try
			{
				RefParser rp = new RefParser( inReference );

				if ( rp.TupleCount == 0 ) 
				{
					string error = UCSR.GetString("Error_RefMalformed", this.GetType().ToString() + " " + this.ElementName, inReference);
					throw new UltraCalcException( error );
				} 

				if ( rp.IsFullyQualified || rp.IsRoot ) 
				{
					// Force a search from the root.
					RefBase root = this.FindRoot();
			
					// When this is already the root, the build continues here instead of calling
					// itself again.
					if ( !Object.ReferenceEquals(root,this) ) 
					{
						return root.CreateReference( inReference );
					} // protect against infinite recursion if done already.
				} 
				
				IUltraCalcReference outRef = this.BuildReference( rp, false );
				
				// Walk errors are rebuilt so that they carry the original reference text.
				if ( outRef is UltraCalcReferenceError ) 
				{
					return new UltraCalcReferenceError( inReference, ((UltraCalcReferenceError)outRef).Message );
				} 
				else if ( outRef == null ) 
				{
					return new UltraCalcReferenceError( inReference );
				} 
				else 
				{
					RefBase ucrOut = outRef as RefBase;
            
					if ( ucrOut.IsAnchored ) 
					{
						ucrOut = new RefUnAnchored( ucrOut );
					}
            
					ucrOut.RelativeReference = rp;
            
					return ucrOut;
				}
			} 
			catch (Exception e) 
			{
				return new UltraCalcReferenceError(inReference, e.Message);
			}
		}

		/// <summary>
		/// Creates both ends from this reference and joins them in a RefRange. An end that fails is
		/// returned unchanged. A from end that is not a RefBase is asked to build the whole range
		/// itself, while a to end that is not a RefBase is rejected. Exceptions, such as RefRange
		/// rejecting mismatched ends, become an error named fromReference:toReference.
		/// </summary>
		public virtual IUltraCalcReference CreateRange( string fromReference, string toReference ) 
		{
			try
			{
				IUltraCalcReference rFromRef = this.CreateReference( fromReference );
				if((rFromRef is Infragistics.WebUI.CalcEngine.UltraCalcReferenceError))
					return rFromRef;

				if (!(rFromRef is RefBase))
                    return rFromRef.CreateRange(fromReference, toReference);

                IUltraCalcReference rToRef = this.CreateReference( toReference );
				if((rToRef is Infragistics.WebUI.CalcEngine.UltraCalcReferenceError))
					return rToRef;
				if (!(rToRef is RefBase))
                    return new UltraCalcReferenceError(toReference, UCSR.GetString("Error_ExternalRange"));
                
                return new RefRange((RefBase)rFromRef, (RefBase)rToRef);
			} 
			catch (Exception e) 
			{
				return new UltraCalcReferenceError(fromReference + ":" + toReference, e.Message);
			}
		}

		//--------------------------------------------------------------------------------------------------
		public virtual IUltraCalcReference ResolveReference( IUltraCalcReference inReference, ResolveReferenceType referenceType ) 
		{
			// Resolves inReference relative to this reference. Inputs that are not RefBase pass
			// through unchanged, and RefRange inputs are resolved end by end so that the result is
			// again a RefRange.
			try
			{
				if ( !(inReference is RefBase) ) 
				{
					return inReference;
				}

				if ( ((RefBase)inReference).IsRange ) 
				{
					if ( inReference is RefRange ) 
					{
						//Transveral via recursion keeping the range type.
						IUltraCalcReference found1 = this.ResolveReference(((RefRange)inReference).FromRef, referenceType);
						IUltraCalcReference found2 = this.ResolveReference(((RefRange)inReference).ToRef, referenceType);

						if ( !(found1 is RefBase) ) 
							return new UltraCalcReferenceError(inReference.ToString(), SR.GetString("Error_RangeFromRefBase", found1.ToString()));
          
						if ( !(found2 is RefBase) ) 
							return new UltraCalcReferenceError(inReference.ToString(), SR.GetString("Error_RangeFromRefBase", found2.ToString()));
          
						return new RefRange((RefBase)found1, (RefBase)found2);
					} 
					else 
					{
						return new UltraCalcReferenceError(inReference.ToString(), UCSR.GetString("Error_UnknownRange"));
					}
				}
				else 
				{
					IUltraCalcReference outRef = null;
					// The input is merged with this reference's parsed form. The merged parser,
					// not the input alone, decides whether the walk starts at the root.
					RefParser combinedRef = new RefParser();

					combinedRef.Merge( this.ParsedReference, ((RefBase)inReference).ParsedReference, true );

					// A summary-scoped path resolved from a data reference must end on data items,
					// so the walk is told to force data references.
					bool forceDataRef = this.IsDataReference && combinedRef.HasSummaryScope;
					
					if ( combinedRef.IsFullyQualified || combinedRef.IsRoot ) 
					{
						// Force a search from the root.
						RefBase root = this.FindRoot();
            
						outRef = root.BuildReference(combinedRef, forceDataRef);
					} 
					else 
					{
						outRef = this.BuildReference(combinedRef, forceDataRef);
					}

					if ( outRef is UltraCalcReferenceError ) 
					{
						return new UltraCalcReferenceError(inReference.ToString(), ((UltraCalcReferenceError)outRef).Message);
					} 
					else if ( outRef == null ) 
					{
						return new UltraCalcReferenceError(inReference.ToString());
					} 
					else 
					{
						RefBase ucrOut = outRef as RefBase;
            
						if ( ucrOut.IsAnchored ) 
						{
							ucrOut = new RefUnAnchored(ucrOut);
						}

						ucrOut.RelativeReference = combinedRef;
            
						return ucrOut;
					}
				}
			} 
			catch (Exception e) 
			{
				return new UltraCalcReferenceError(inReference.ToString(), e.Message);
			}
		}

		#endregion Reference Creation

		#region Ref Collection

		public virtual IUltraCalcReferenceCollection References
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// A RefBase input supplies its parsed form directly. A UCReference counts only if its
		/// RootName matches this tree's root element name, ignoring case. Its wrapped reference
		/// then supplies the parser, or a nested UCReference is reparsed from its AbsoluteName.
		/// Anything else gives false.
		/// </summary>
		public virtual bool ContainsReference(IUltraCalcReference inReference)
		{
			//Is it a ultracalc reference? is it a calc engine reference
			if (!(inReference is RefBase) && !(inReference is UCReference))
			{
				return false;
			}
			//get the parser object
			RefParser rp = null;
			if (inReference is UCReference)
			{
				//check to see if the workbook is the same
				if (string.Compare(FindRoot().ElementName, ((UCReference)inReference).RootName, true) == 0)
				{
					//is the defined reference object a ucreangebase
					IUltraCalcReference o = ((UCReference)inReference).Reference;
					if (o is RefBase)
						rp = ((RefBase)o).ParsedReference;
					else if (o is UCReference)
						rp = new RefParser(o.AbsoluteName);					
				}
			}
			else
				rp = ((RefBase)inReference).ParsedReference;

			//found the parser?
			if (rp != null)
			{
				RefParser cRP = ParsedReference;
				return cRP.Contains(rp);
			}
			else
				return false;
		}

		/// <summary>
		/// Handles inputs exactly as ContainsReference does, but tests them with RefParser.IsSubset
		/// instead of Contains.
		/// </summary>
		public virtual bool IsSubsetReference(IUltraCalcReference inReference)
		{
			//Is it a ultracalc reference? is it a calc engine reference
			if (!(inReference is RefBase) && !(inReference is UCReference))
			{
				return false;
			}
			//get the parser object
			RefParser rp = null;
			if (inReference is UCReference)
			{
				//check to see if the workbook is the same
				if (string.Compare(FindRoot().ElementName, ((UCReference)inReference).RootName, true) == 0)
				{
					//is the defined reference object a ucreangebase
					IUltraCalcReference o = ((UCReference)inReference).Reference;
					if (o is RefBase)
						rp = ((RefBase)o).ParsedReference;
					else if (o is UCReference)
						rp = new RefParser(o.AbsoluteName);					
				}
			}
			else
				rp = ((RefBase)inReference).ParsedReference;

			//found the parser?
			if (rp != null)
			{
				RefParser cRP = ParsedReference;
				return cRP.IsSubset(rp);
			}
			else
				return false;
		}

		
		#endregion Ref Collection

		#region Misc
		
		public virtual bool IsEnumerable
		{
			get
			{
				return false;
			}
		}

		public virtual IUltraCalcReference Parent
		{
			get
			{
				return this.BaseParent;
			}
		}

		public virtual bool IsDataReference
		{
			get
			{
				return false;
			}
		}

		public virtual bool IsSiblingReference(IUltraCalcReference reference)
		{
			return false;
		}

		public virtual bool IsDisposedReference
		{
			get
			{
				return false;
			}
		}

		public virtual IUltraCalcReference[] GetChildReferences(ChildReferenceType referenceType)
		{
			return null;
		}


		//Overrides
		public override string ToString()
		{
			return this.GetType().ToString() + "-" + this.AbsoluteName;
		}

		#endregion //Misc

		#region Internal Support
		
		/// <summary>
		/// Source for the ParsedReference cache; RefRange overrides it to reuse the parser of its
		/// from end.
		/// </summary>
		protected virtual RefParser CreateParsedReference()
		{
			return new RefParser(this.AbsoluteName);
		}

		#endregion Internal Support

		#region Overrides
		
		/// <summary>
		/// Hashing and equality both use NormalizedAbsoluteName, so distinct objects with the same
		/// normalized name compare equal and hash alike. Equals accepts any IUltraCalcReference,
		/// not only a RefBase.
		/// </summary>
		public override int GetHashCode()
		{
			return this.NormalizedAbsoluteName.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			IUltraCalcReference localRef = obj as IUltraCalcReference;
			
			return localRef != null && localRef.NormalizedAbsoluteName.Equals(this.NormalizedAbsoluteName);
		}

		#endregion //Overrides

		#endregion //Methods

		#region Data

		/// <summary>
		/// Hold the recalc flags and the parser cached by ParsedReference.
		/// </summary>
		UltraCalcFormulaStates formulaStates;
		RefParser rp;
		
		#endregion //Data
	}
}
