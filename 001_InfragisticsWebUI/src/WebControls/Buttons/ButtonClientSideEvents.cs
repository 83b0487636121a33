using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Web.UI;
using Infragistics.WebUI.Shared;

namespace Infragistics.WebUI.WebControls.Buttons
{
	/// <summary>
	/// Param List: WebControl oButton, Event oEvent
	/// </summary>
	public class ButtonClientSideEvents : IStateManager
	{
		/// <summary>
		/// These one-letter keys index both the live bag and the state saved on earlier requests.
		/// Each key must stay unique and unchanged, or a name posted back under the old key will
		/// not be found.
		/// </summary>
		private	const string	InitializeID	="A";
		private const string	ClickID			="B";
		private const string	PaintID			="C";
		private const string	KeyDownID		="D";
		private const string	KeyUpID			="E";
		private	const string	BlurID			="F";
		private	const string	FocusID			="H";
		private	const string	MouseDownID		="G";
		private const string	MouseUpID		="K";
		private const string	MouseMoveID		="L";
		private const string	MouseOutID		="M";
		private const string	MouseOverID		="N";
		private const string	ClientSideEventEditor	="Infragistics.WebUI.Design.ClientSideEventEditor, Infragistics.WebUI.Design.v8.2, Version=8.2.20082.1000, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb";


		/// <summary>
		/// Constructor.
		/// </summary>
		public ButtonClientSideEvents() {}


		/// <summary>
		/// Passing true starts tracking at once, so every name set afterwards is written to the
		/// saved state.
		/// </summary>
		internal ButtonClientSideEvents ( bool isTrack )
		{
			if ( isTrack )
			{
				((IStateManager)this).TrackViewState();
			}
		}


		/// <summary>
		/// Name of function to invoke when management data has initailized.
		/// </summary>
		/// <remarks>
		/// Function Signature: objButton
		/// </remarks>
		[LocalizedDescription("LD_ClientSideEvents_Initialize")]
		[NotifyParentProperty(true), DefaultValue(""),
		 Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Infragistics.WebUI.Design.v8.2, Version=8.2.20082.1000, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof (System.Drawing.Design.UITypeEditor)),
		Design.ClientSideEventArguments("oButton")
		]
		public	string	Initialize
		{
			get
			{
				object	val	=	ViewState[ButtonClientSideEvents.InitializeID];
				// A missing entry, a stored null and a non-string value all read as an empty
				// string, so callers never get null back.
				return val is string ? (string)val : string.Empty;
			}
			set
			{
				// With tracking on, the entry is marked dirty and included in the saved state.
				ViewState[ButtonClientSideEvents.InitializeID] = value;
			}
		}


		/// <summary>
		/// Name of function to invoke when client mouse event occurs.
		/// </summary>
		/// <remarks>
		/// Function Signature: objButton, objEvent
		/// </remarks>
		[LocalizedDescription("LD_ClientSideEvents_Click")]
		[NotifyParentProperty(true), DefaultValue(""),
		 Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Infragistics.WebUI.Design.v8.2, Version=8.2.20082.1000, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof (System.Drawing.Design.UITypeEditor)),
		Design.ClientSideEventArguments("oButton, oEvent")
		]
		public	string	Click
		{
			get
			{
				object	val	=	ViewState[ButtonClientSideEvents.ClickID];
				return val is string ? (string)val : string.Empty;
			}
			set	{ViewState[ButtonClientSideEvents.ClickID]=value;}
		}


		/// <summary>
		/// Name of function to invoke when button is painted.
		/// </summary>
		/// <remarks>
		/// Function Signature: objButton, objEvent
		/// </remarks>
		[LocalizedDescription("LD_ClientSideEvents_Paint")]
		[NotifyParentProperty(true), DefaultValue(""),
		 Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Infragistics.WebUI.Design.v8.2, Version=8.2.20082.1000, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof (System.Drawing.Design.UITypeEditor)),
		Design.ClientSideEventArguments("oButton, oEvent")
		]
		public	string	Paint
		{
			get
			{
				object	val	=	ViewState[ButtonClientSideEvents.PaintID];
				return val is string ? (string)val : string.Empty;
			}
			set	{ViewState[ButtonClientSideEvents.PaintID]=value;}
		}


		/// <summary>
		/// Name of function to invoke when client keydown event occurs.
		/// </summary>
		/// <remarks>
		/// Function Signature: objButton, objEvent
		/// </remarks>
		[LocalizedDescription("LD_ClientSideEvents_KeyDown")]
		[NotifyParentProperty(true), DefaultValue(""),
		 Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Infragistics.WebUI.Design.v8.2, Version=8.2.20082.1000, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof (System.Drawing.Design.UITypeEditor)),
		Design.ClientSideEventArguments("oButton, oEvent")
		]
		public	string	KeyDown
		{
			get
			{
				object	val	=	ViewState[ButtonClientSideEvents.KeyDownID];
				return val is string ? (string)val : string.Empty;
			}
			set	{ViewState[ButtonClientSideEvents.KeyDownID]=value;}
		}


		/// <summary>
		/// Name of function to invoke when client keyup event occurs.
		/// </summary>
		/// <remarks>
		/// Function Signature: objButton, objEvent
		/// </remarks>
		[LocalizedDescription("LD_ClientSideEvents_KeyUp")]
		[NotifyParentProperty(true), DefaultValue(""),
		 Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Infragistics.WebUI.Design.v8.2, Version=8.2.20082.1000, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof (System.Drawing.Design.UITypeEditor)),
		Design.ClientSideEventArguments("oButton, oEvent")
		]
		public	string	KeyUp
		{
			get
			{
				object	val	=	ViewState[ButtonClientSideEvents.KeyUpID];
				return val is string ? (string)val : string.Empty;
			}
			set	{ViewState[ButtonClientSideEvents.KeyUpID]=value;}
		}


		/// <summary>
		/// Name of function to invoke when client focus event occurs.
		/// </summary>
		/// <remarks>
		/// Function Signature: objButton, objEvent
		/// </remarks>
		[LocalizedDescription("LD_ClientSideEvents_Focus")]
		[NotifyParentProperty(true), DefaultValue(""),
		 Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Infragistics.WebUI.Design.v8.2, Version=8.2.20082.1000, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof (System.Drawing.Design.UITypeEditor)),
		Design.ClientSideEventArguments("oButton, oEvent")
		]
		public	string	Focus
		{
			get
			{
				object	val	=	ViewState[ButtonClientSideEvents.FocusID];
				return val is string ? (string)val : string.Empty;
			}
			set	{ViewState[ButtonClientSideEvents.FocusID]=value;}
		}


		/// <summary>
		/// Name of function to invoke when client blur event occurs.
		/// </summary>
		/// <remarks>
		/// Function Signature: objButton, objEvent
		/// </remarks>
		[LocalizedDescription("LD_ClientSideEvents_Blur")]
		[NotifyParentProperty(true), DefaultValue(""),
		 Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Infragistics.WebUI.Design.v8.2, Version=8.2.20082.1000, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof (System.Drawing.Design.UITypeEditor)),
		Design.ClientSideEventArguments("oButton, oEvent")
		]
		public	string	Blur
		{
			get
			{
				object	val	=	ViewState[ButtonClientSideEvents.BlurID];
				return val is string ? (string)val : string.Empty;
			}
			set	{ViewState[ButtonClientSideEvents.BlurID]=value;}
		}


		/// <summary>
		/// Name of function to invoke when client MouseDown event occurs.
		/// </summary>
		/// <remarks>
		/// Function Signature: objButton, objEvent
		/// </remarks>
		[LocalizedDescription("LD_ClientSideEvents_MouseDown")]
		[NotifyParentProperty(true), DefaultValue(""),
		 Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Infragistics.WebUI.Design.v8.2, Version=8.2.20082.1000, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof (System.Drawing.Design.UITypeEditor)),
		Design.ClientSideEventArguments("oButton, oEvent")
		]
		public	string	MouseDown
		{
			get
			{
				object	val	=	ViewState[ButtonClientSideEvents.MouseDownID];
				return val is string ? (string)val : string.Empty;
			}
			set	{ViewState[ButtonClientSideEvents.MouseDownID]=value;}
		}


		/// <summary>
		/// Name of function to invoke when client MouseUp event occurs.
		/// </summary>
		/// <remarks>
		/// Function Signature: objButton, objEvent
		/// </remarks>
		[LocalizedDescription("LD_ClientSideEvents_MouseUp")]
		[NotifyParentProperty(true), DefaultValue(""),
		 Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Infragistics.WebUI.Design.v8.2, Version=8.2.20082.1000, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof (System.Drawing.Design.UITypeEditor)),
		Design.ClientSideEventArguments("oButton, oEvent")
		]
		public	string	MouseUp
		{
			get
			{
				object	val	=	ViewState[ButtonClientSideEvents.MouseUpID];
				return val is string ? (string)val : string.Empty;
			}
			set	{ViewState[ButtonClientSideEvents.MouseUpID]=value;}
		}


		/// <summary>
		/// Name of function to invoke when client MouseMove event occurs.
		/// </summary>
		/// <remarks>
		/// Function Signature: objButton, objEvent
		/// </remarks>
		[LocalizedDescription("LD_ClientSideEvents_MouseMove")]
		[NotifyParentProperty(true), DefaultValue(""),
		 Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Infragistics.WebUI.Design.v8.2, Version=8.2.20082.1000, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof (System.Drawing.Design.UITypeEditor)),
		Design.ClientSideEventArguments("oButton, oEvent")
		]
		public	string	MouseMove
		{
			get
			{
				object	val	=	ViewState[ButtonClientSideEvents.MouseMoveID];
				return val is string ? (string)val : string.Empty;
			}
			set	{ViewState[ButtonClientSideEvents.MouseMoveID]=value;}
		}


		/// <summary>
		/// Name of function to invoke when client MouseOut event occurs.
		/// </summary>
		/// <remarks>
		/// Function Signature: objButton, objEvent
		/// </remarks>
		[LocalizedDescription("LD_ClientSideEvents_MouseOut")]
		[NotifyParentProperty(true), DefaultValue(""),
		 Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Infragistics.WebUI.Design.v8.2, Version=8.2.20082.1000, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof (System.Drawing.Design.UITypeEditor)),
		Design.ClientSideEventArguments("oButton, oEvent")
		]
		public	string	MouseOut
		{
			get
			{
				object	val	=	ViewState[ButtonClientSideEvents.MouseOutID];
				return val is string ? (string)val : string.Empty;
			}
			set	{ViewState[ButtonClientSideEvents.MouseOutID]=value;}
		}


		/// <summary>
		/// Name of function to invoke when client MouseOver event occurs.
		/// </summary>
		/// <remarks>
		/// Function Signature: objButton, objEvent
		/// </remarks>
		[LocalizedDescription("LD_ClientSideEvents_MouseOver")]
		[NotifyParentProperty(true), DefaultValue(""),
		 Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Infragistics.WebUI.Design.v8.2, Version=8.2.20082.1000, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof (System.Drawing.Design.UITypeEditor)),
		Design.ClientSideEventArguments("oButton, oEvent")
		]
		public	string	MouseOver
		{
			get
			{
				object	val	=	ViewState[ButtonClientSideEvents.MouseOverID];
				return val is string ? (string)val : string.Empty;
			}
			set	{ViewState[ButtonClientSideEvents.MouseOverID]=value;}
		}


		/// <summary>
		/// Returns a description if any events have been set, otherwise an empty string.
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily", Justification = "Bug in the FxCop rule CA1800. In this case we need to call a method that we can not get without casting.")]
		public override	string	ToString()
		{
			// Stays empty when no name is set.
			string	str	=	string.Empty;				
			if (HasData())
			{
				// A missing resource leaves the result empty instead of throwing.
				try {str	=	SR.GetString("Button_ToString_HasData");} catch (System.Resources.MissingManifestResourceException) {}
			}
					
			return	str;
		}


		/// <summary>
		/// Remove all events.
		/// </summary>
		public void Reset()
		{
			//	If we have a view state, clear it.
			if ( viewState != null )
			{
				// The bag is emptied but kept, so its tracking state is preserved and later sets
				// still go into it. Until then IsDataPossible reports false.
				this.viewState.Clear();
			}
		}


		internal bool	HasData ()
		{
			// Checked first so an empty holder answers false without going through the getters,
			// which would create a bag.
			if ( !IsDataPossible ( this ) )
				return	false;

			//	Check each event. If one is set, return true.
			return	this.Initialize.Length		>	0	||
					this.Click.Length			>	0	||
					this.Blur.Length			>	0	||
					this.Focus.Length			>	0	||
					this.KeyDown.Length			>	0	||
					this.KeyUp.Length			>	0	||
					this.MouseDown.Length		>	0	||
					this.MouseMove.Length		>	0	||
					this.MouseOut.Length		>	0	||
					this.MouseUp.Length			>	0	||
					this.MouseOver.Length		>	0	||
					this.Paint.Length			>	0
					;
		}


		public void Copy ( ButtonClientSideEvents evts )
		{
			// An empty or never-created source bag returns here without touching this holder.
			// Copying from an empty holder therefore keeps the names already set here instead of
			// clearing them.
			if ( !IsDataPossible ( evts ) )
				return;

			// All twelve names are copied, empty ones included, so a name set here but empty in a
			// non-empty source ends up empty.
			this.Initialize	=	evts.Initialize;
			this.Click		=	evts.Click;
			this.KeyUp		=	evts.KeyUp;
			this.KeyDown	=	evts.KeyDown;
			this.Blur		=	evts.Blur;
			this.Focus		=	evts.Focus;
			this.MouseDown	=	evts.MouseDown;
			this.MouseMove	=	evts.MouseMove;
			this.MouseOut	=	evts.MouseOut;
			this.MouseUp	=	evts.MouseUp;
			this.MouseOver	=	evts.MouseOver;
			this.Paint		=	evts.Paint;
		}


		/// <summary>
		/// True only when a bag exists and holds at least one entry. Any property getter creates
		/// the bag but adds no entry, so a holder that has only been read still counts as empty.
		/// </summary>
		internal	static	bool	IsDataPossible ( ButtonClientSideEvents evts )
		{
			return	evts		!=	null	&&
					evts.viewState	!=	null	&&
					0	<	evts.viewState.Count
					;
		}


		#region Base Class Overloads

		internal StateBag ViewState
		{
			get
			{
				if (viewState == null){
					// Created on first use, so a holder that is never touched saves nothing. The
					// false argument makes key lookup case-sensitive.
					viewState = new StateBag(false);
					// If tracking began before the bag existed, it starts here. Without this,
					// values set from now on would not be marked dirty and would be left out of
					// the saved state.
					if (isTrackingViewState){
						((IStateManager)viewState).TrackViewState();
					}
				}
				return viewState;
			}
		}

		#endregion //Base Class Overloads

		#region IStateManager Members

		bool IStateManager.IsTrackingViewState 
		{
			get {return isTrackingViewState;}
		}

		/// <summary>
		/// Goes through the property so a bag exists before the saved state is loaded into it.
		/// </summary>
		void IStateManager.LoadViewState(object savedState) 
		{
			((IStateManager)ViewState).LoadViewState(savedState);
		}

		object IStateManager.SaveViewState() 
		{
			// Null when no bag was ever created, so nothing is saved for this holder.
			if (viewState != null)
				return ((IStateManager)viewState).SaveViewState();
			else
				return null;
		}

		/// <summary>
		/// A second call does nothing. When no bag exists yet only the flag is set, and the
		/// ViewState getter starts tracking on the bag once it is made.
		/// </summary>
		void IStateManager.TrackViewState() 
		{
			if (isTrackingViewState)
				return;
			isTrackingViewState = true;
			if (viewState != null)
				((IStateManager)viewState).TrackViewState();
		}

		#endregion

		#region Member Variables

		/// <summary>
		/// Contains whether the control is tracking its viewstate
		/// </summary>
		bool isTrackingViewState;
		/// <summary>
		/// Contains StateBag that is used to persist the Event objects
		/// </summary>
		StateBag viewState;

		#endregion //Member Variables
	}
}
