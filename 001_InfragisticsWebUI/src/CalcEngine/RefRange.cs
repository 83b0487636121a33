/*
 * Represents a range between two references with the same path shape and lets it be enumerated
 * item by item. The constructor checks that the tuples of both ends line up. On first use, each
 * end is normalized by moving an Index scope from its last tuple to the one before it, then
 * recreated through CreateReference. The ends are ordered so that the from end holds the lower
 * index. Contains tests a parsed target against these bounds, and the nested enumerator steps from
 * the normalized from end until Contains fails.
 */
namespace Infragistics.WebUI.CalcEngine
{
	using System;
	using System.Collections;
	

	public class RefRange : RefBase, IUltraCalcReferenceCollection, IEnumerable
	{
		#region Constructors

		/// <summary>
		/// Null ends throw, and Validate throws when the two ends do not describe the same path, so
		/// a constructed range always has comparable ends.
		/// </summary>
		public RefRange(RefBase from, RefBase to) 
		{
			if ( from == null ) 
			{
				throw new UltraCalcException(UCSR.GetString("Error_RangeFromNull"));
			} 
			
			if ( to == null ) 
			{
				throw new UltraCalcException(UCSR.GetString("Error_RangeToNull"));
			}

			this.from = from;
			this.to   = to;
    
			this.Validate();
		}

		#endregion //Constructors

		#region Properties

		#region RefBase

		/// <summary>
		/// Normalization is swallowed on failure, leaving isNormalized false and the normalized
		/// ends unset. The Normalized properties then return null and Contains returns false; the
		/// next access tries again.
		/// </summary>
		private void VerifyNormalized()
		{
			if ( !this.isNormalized ) 
			{
				RefParser fromRP = this.from.ParsedReference;
				RefParser toRP = this.to.ParsedReference;

				try
				{
					this.Normalize( fromRP, toRP );
				}
				catch
				{
				}
			}
		}

		public RefBase FromBase
		{
			get
			{
				return this.from;
			}
		}

		public RefBase NormalizedFromBase
		{
			get
			{
				this.VerifyNormalized();

				return this.normalizedFrom;
			}
		}

		public IUltraCalcReference FromRef
		{
			get
			{
				return this.from;
			}
		}

		public IUltraCalcReference NormalizedFromRef
		{
			get
			{
				this.VerifyNormalized();

				return this.normalizedFrom;
			}
		}

		public RefBase ToBase
		{
			get
			{
				return this.to;
			}
		}

		public RefBase NormalizedToBase
		{
			get
			{
				this.VerifyNormalized();

				return this.normalizedTo;
			}
		}

		public IUltraCalcReference ToRef
		{
			get
			{
				return this.to;
			}
		}

		public IUltraCalcReference NormalizedToRef
		{
			get
			{
				this.VerifyNormalized();

				return this.normalizedTo;
			}
		}

		/// <summary>
		/// Compares the tuples of both ends in pairs. With three tuples each, tuple 0 must match
		/// fully, tuple 1 needs only the same identifier because the tuple after it is last, and
		/// tuple 2 must share its identifier. If either end uses scope All, every tuple is compared
		/// by identifier only.
		/// </summary>
		protected virtual void Validate()
		{
			RefParser fromRP = this.from.ParsedReference;
			RefParser toRP = this.to.ParsedReference;
			Boolean isScopeAll = fromRP.HasScopeAll | toRP.HasScopeAll;

			if ( fromRP.TupleCount != toRP.TupleCount ) 
			{
				throw new UltraCalcException(UCSR.GetString("Error_RangeValidateCount", fromRP.TupleCount, toRP.TupleCount));
			}
			
			int index = 0;
			RefTuple toTuple;
			
			foreach ( RefTuple fromTuple in fromRP ) 
			{
				toTuple = toRP[index];
				
				if ( fromTuple.Last ) 
				{
					if ( !fromTuple.IsSameIdentifier(toTuple) ) 
					{
						throw new UltraCalcException(UCSR.GetString("Error_RangeLast", fromTuple.ToString(), toTuple.ToString()));
					}
            
					break;
				} 
            
				index++;
            
				if ( toRP[index].Last || isScopeAll ) 
				{
					if ( !fromTuple.IsSameIdentifier(toTuple) ) 
					{
						throw new UltraCalcException(UCSR.GetString("Error_RangeTuple", fromTuple.ToString(), toTuple.ToString()));
					}
				} 
				else 
				{
					if ( !fromTuple.IsSameTuple(toTuple) ) 
					{
						throw new UltraCalcException( UCSR.GetString("Error_RangeTuple", fromTuple.ToString(), toTuple.ToString()));
					}
				}
			}

		}

		/// <summary>
		/// Builds normalized copies of both ends, recreates them as references, and orders them by
		/// their compared index.
		/// </summary>
		private void Normalize( RefParser fromRP, RefParser toRP)
		{
			RefParser normFromRP = null;

			this.NormalizeOne(fromRP, ref normFromRP);
			
			RefParser normToRP = null;
			 
			this.NormalizeOne(toRP, ref normToRP);

			IUltraCalcReference tempNormFromRef = this.CreateReference( normFromRP.ToString() );
			IUltraCalcReference tempNormToRef = null;
			int tupleIndex;

			if ( !(tempNormFromRef is RefBase))
				throw new UltraCalcException(UCSR.GetString("Error_RangeFromRefBase", tempNormFromRef.ToString()));

			tempNormToRef = this.CreateReference(normToRP.ToString());
			
			if ( !(tempNormToRef is RefBase) )
				throw new UltraCalcException(UCSR.GetString("Error_RangeFromRefBase", tempNormToRef.ToString()));

			// With All scoping, indices cannot be compared. The condition reduces to whether the
			// to end uses All: if it does, the original order is kept, and if only the from end
			// does, the ends are swapped.
			if ( fromRP.HasScopeAll || toRP.HasScopeAll ) 
			{
				//Issue: all means !=, so we can't really normalize with All scoping.
				
				//If both From & To use All, then any scoping with index is invalid
				//Use any if we are able to

				//If either use scope all use index if that is valid
				if ( (fromRP.HasScopeAll) && (toRP.HasScopeAll) || (toRP.HasScopeAll) ) 
				{
					this.normalizedFrom = (RefBase)tempNormFromRef;
					this.normalizedTo = (RefBase)tempNormToRef;
				} 
				else 
				{
					this.normalizedFrom = (RefBase)tempNormToRef;
					this.normalizedTo = (RefBase)tempNormFromRef;
				}
			} 
			else if ( fromRP.TupleCount <= 1 ) 
			{
				//Top scoping may be reverse index scoped - nothing to do there.
				this.normalizedFrom = (RefBase)tempNormFromRef;
				this.normalizedTo = (RefBase)tempNormToRef;
			} 
			else 
			{
				//Compare ONLY on the index which scoping cannot affect
				
				tupleIndex = fromRP.TupleCount - 1;
				
				// After NormalizeOne the index normally sits on the second-to-last tuple, so that
				// tuple is compared unless the last one is relatively indexed. Example: with three
				// tuples, tuple 1 is compared, and if it holds 5 on the from end and 2 on the to
				// end, the ends are swapped.
				if ( normFromRP.LastTuple.Scope != RefTuple.RefScope.RelativeIndex ) 
				{
					tupleIndex--;
				}
				
				if ( normFromRP[tupleIndex].IsNumericScopeLTE(normToRP[tupleIndex]) ) 
				{
					this.normalizedFrom = (RefBase)tempNormFromRef;
					this.normalizedTo = (RefBase)tempNormToRef;
				} 
				else 
				{
					this.normalizedFrom = (RefBase)tempNormToRef;
					this.normalizedTo = (RefBase)tempNormFromRef;
				}
			}

			this.isNormalized = true;
		}
	
		/// <summary>
		/// Copies inRP and, for paths of two or more tuples without All, moves an Index scope from
		/// the last tuple to the second-to-last and leaves the last with Any scope. Example: Any
		/// then Index 3 becomes Index 3 then Any. A second-to-last scope other than Index or Any
		/// throws.
		/// </summary>
		private void NormalizeOne( RefParser inRP, ref RefParser outRP)
		{
			RefParser newRef = new RefParser( inRP );
             
			if ( (inRP.TupleCount <= 1) || (newRef.HasScopeAll) ) 
			{
				outRP = newRef;
				return;
			} 
            
			RefTuple secondLast = newRef[newRef.TupleCount - 2];
			
			switch ( secondLast.Scope ) 
			{
				case RefTuple.RefScope.Index:
					if ( newRef.LastTuple.Scope == RefTuple.RefScope.Index ) 
					{
						secondLast.ScopeIndex = newRef.LastTuple.ScopeIndex;
						newRef.LastTuple.Scope = RefTuple.RefScope.Any;
					}
					break;

				case RefTuple.RefScope.Any:
					if ( newRef.LastTuple.Scope == RefTuple.RefScope.Index ) 
					{
						secondLast.Scope = RefTuple.RefScope.Index;
                        
						secondLast.ScopeIndex = newRef.LastTuple.ScopeIndex;
						newRef.LastTuple.Scope = RefTuple.RefScope.Any;
					}
					break;

				default:
					throw new UltraCalcException(UCSR.GetString("Error_RangeNormalizeScope", secondLast.ToString(), newRef.LastTuple.ToString()));
			}
            
			outRP = newRef;
		}

		/// <summary>
		/// Returns false if the range is not normalized, if the tuple counts differ, or if an
		/// identifier differs before the compared tuple. The compared tuple is chosen as in
		/// Normalize, and its numeric scope must lie between the from and to ends. There is no
		/// upper bound when the to end uses All.
		/// </summary>
		public bool Contains(RefParser targetRP)
		{
			this.VerifyNormalized();

			//if it cannot be normalized, we won't be able to find the contains.
			if (!this.isNormalized)
				return false;

			RefParser fromRP = this.normalizedFrom.ParsedReference;
			RefParser toRP = this.normalizedTo.ParsedReference;

			if ( fromRP.TupleCount != targetRP.TupleCount ) 
			{
				return false;
			}
			
			int targetIndex = 0;
			
			foreach ( RefTuple fromTuple in fromRP ) 
			{
				RefTuple targetTuple = targetRP[targetIndex];
				
				if ( !fromTuple.IsSameIdentifier(targetTuple) ) 
				{
					return false;
				}
				
				int testIndex = fromRP.TupleCount - 1;
				
				if ( fromRP.LastTuple.Scope != RefTuple.RefScope.RelativeIndex ) 
				{
					if ( testIndex > 0 ) 
						testIndex--;
				}
				
				if ( targetIndex == testIndex ) 
				{
					// A target whose compared tuple is not its last must still end in the same
					// identifier as the range.
					if ( !targetTuple.Last && !fromRP.LastTuple.IsSameIdentifier(targetRP.LastTuple) ) 
					{
						// Nothing compares for more than one level
						return false;
					} 
					else 
					{
						return ( targetTuple.IsNumericScopeGTE(fromTuple) && (toRP.HasScopeAll || targetTuple.IsNumericScopeLTE(toRP[targetIndex])));
					}
				}
				targetIndex++;
			}
			// Reached only when the loop never arrives at the compared tuple, as with parsers that
			// have no tuples.
			throw new UltraCalcException(UCSR.GetString("Error_RangeFromLast"));
		}

		public override bool IsRange
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// An unset end shows as ??? so that the name can still be built.
		/// </summary>
		public override string ElementName
		{
			get
			{
				string s1, s2;
				if ( this.from != null ) s1 = this.from.ElementName; else s1 = "???";
				if ( this.to != null ) s2 = this.to.ElementName; else s2 = "???";

				return s1 + " : " + s2;
			}
		}

		/// <summary>
		/// The from end stands in as the parent, so FindParent and FindRoot walk up from it.
		/// </summary>
		public override RefBase BaseParent
		{
			get
			{
				return this.from ;
			}
		}

		public override bool IsDataReference
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// The range shares the parser of its from end instead of parsing its own "from : to" name,
		/// so tuple-based operations on the range see the from path.
		/// </summary>
		protected override RefParser CreateParsedReference()
		{
			return this.from.ParsedReference;
		}
		#endregion //RefBase
		#endregion

		/// <summary>
		/// Lookups below a range are not supported. They return error references that name the call
		/// instead of throwing, and a null name is shown as empty.
		/// </summary>
		public override IUltraCalcReference FindItem(string name)
		{
			if ( name == null) 
				name = "";

			return new UltraCalcReferenceError(null, UCSR.GetString("Error_MethodNotSupported", this.GetType().ToString(), "FindItem( " + name + " )"));
		}
			
		public override IUltraCalcReference FindAll(string name)
		{
			if ( name == null)
				name = "";
			return new UltraCalcReferenceError(null, UCSR.GetString("Error_MethodNotSupported", this.GetType().ToString(), "FindAll( " + name + " )"));
		}
		
		public override IUltraCalcReference FindSummaryItem(string name)
		{
			if ( name == null)
				name = "";
			return new UltraCalcReferenceError(null, UCSR.GetString("Error_MethodNotSupported", this.GetType().ToString(), "FindSummaryItem( " + name + " )"));
		}

		public override IUltraCalcReference FindItem( string name, string index)
		{
			if ( name == null)
				name = "";
			return new UltraCalcReferenceError(null, UCSR.GetString("Error_MethodNotSupported", this.GetType().ToString(), "FindItem( " + name + "," + index + " )"));
		}

		public override IUltraCalcReference FindItem( string name, int index, bool isRelative)
		{
			if ( name == null)
				name = "";
			string relativeSign = "";
			if ( isRelative == true )
			{
				// A relative index is shown with a sign, so a relative 2 appears as +2.
				relativeSign = index < 0 ? "-" : "+";
			}
			return new UltraCalcReferenceError(null, UCSR.GetString("Error_MethodNotSupported", this.GetType().ToString(), "FindItem( " + name + "," + relativeSign + index + " )"));
		}


		//Act as a non-enumerable collection
		public override IUltraCalcReferenceCollection ScopedReferences( RefParser scopeRP) 
		{
			return this;
		}
     
		public override string AbsoluteName
		{
			get
			{
				return this.from.AbsoluteName + " : " + this.to.AbsoluteName;
			}
		}

		public override string NormalizedAbsoluteName
		{
			get
			{
				return this.from.NormalizedAbsoluteName + " : " + this.to.NormalizedAbsoluteName;
			}
		}     
		
		public override bool HasRelativeIndex
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Unlike RefBase, this passes true to the parser's MarkRelativeIndices.
		/// </summary>
		public override void MarkRelativeIndices( IUltraCalcReference inReference ) 
		{
			if ( !(inReference is RefBase) ) 
			{
				return;
			}
         
			this.ParsedReference.MarkRelativeIndices( ((RefBase)inReference).ParsedReference, true );
		}
		 
		/// <summary>
		/// Names are resolved relative to the from end of the range.
		/// </summary>
		public override IUltraCalcReference ResolveReference( IUltraCalcReference inReference, ResolveReferenceType referenceType)
		{
			return this.from.ResolveReference( inReference, referenceType );
		}

		public override IUltraCalcReferenceCollection References
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Follows RefBase.ContainsReference, except that a UCReference counts only when it wraps a
		/// RefBase. The test itself uses the normalized bounds through Contains.
		/// </summary>
		public override bool ContainsReference(IUltraCalcReference inReference)
		{
			//Is it a ultracalc reference? is it a calc engine reference
			if (!(inReference is RefBase) && !(inReference is UCReference))
			{
				return false;
			}
			//get the parser object
			RefBase rpB = null;
			if (inReference is UCReference)
			{
				//check to see if the workbook is the same
				if (string.Compare(FindRoot().ElementName, ((UCReference)inReference).RootName, true) == 0)
				{
					//is the defined reference object a ucreangebase
					IUltraCalcReference o = ((UCReference)inReference).Reference;
					if (o is RefBase)
						rpB = (RefBase)o;
				}
			}
			else
				rpB = (RefBase)inReference;

			//found the parser?
			if (rpB != null)
				return this.Contains(rpB.ParsedReference);
			else
				return false;
		}

		public override bool IsEnumerable
		{
			get
			{
				return true;
			}
		}

		public override string ToString()
		{
			return string.Format("{0}-\n  from = {1}\n  to ={2}", GetType(), from, to);
		}
     
		#region found class error
		/// <summary>
		/// Enumerates a range by stepping one index at a time from the normalized from end. current
		/// is null before the first MoveNext and after the end, and reading Current at those times
		/// throws.
		/// </summary>
		protected class RefRangeEnumerator : IEnumerator
     {
        private RefBase current;
        private RefRange range;
						
			public RefRangeEnumerator( RefRange range ) 
			{
				this.range = range;
			}

			public Object Current 
			{
				get 
				{
					if ( this.current == null ) 
					{
						throw new UltraCalcException( UCSR.GetString("Error_NoCurrentRangeElement"));	
					} 
            
					return this.current;
				}
			}

			/// <summary>
			/// The first call yields the normalized from end, which is null if normalization
			/// failed. Later calls copy the current parser and increment the same tuple that
			/// Contains compares. Enumeration continues only while the range contains the result
			/// and it recreates as a RefBase; otherwise current resets and false is returned.
			/// </summary>
			public Boolean MoveNext() 
			{
				if (this.current == null) 
				{
					this.current = this.range.NormalizedFromBase;
					return ( null != this.current );
				}
            
				RefParser nextRP = new RefParser( this.current.ParsedReference );
            
				int targetIndex = nextRP.TupleCount - 1;

				if (nextRP.LastTuple.Scope != RefTuple.RefScope.RelativeIndex) 
				{
					if (targetIndex > 0) 
						targetIndex--;
				}

				if ( (nextRP[targetIndex].IncrementScope() ) && (this.range.Contains(nextRP)) ) 
				{
					IUltraCalcReference useRR = this.current.CreateReference(nextRP.ToString());

					if ( useRR is RefBase) 
					{
						this.current = (RefBase)useRR;
						return true;
					} 
				}

				this.current = null;
				return false;
			}
        
			public void Reset()
			{
				this.current = null;
			}
     }       
		#endregion

		#region Data

		/// <summary>
		/// from and to are the ends as given. The normalized pair is filled lazily and may be
		/// swapped relative to them.
		/// </summary>
		protected RefBase from;
		protected RefBase to;
		protected RefBase normalizedFrom;
		protected RefBase normalizedTo;
		private Boolean isNormalized;

		#endregion //Data
		#region IEnumerable

		/// <summary>
		/// Each call returns a new enumerator, so separate enumerations do not share a position.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return new RefRangeEnumerator(this);
		}

		#endregion
	}
}
