using System;
using System.ComponentModel;
using System.Security.Permissions;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Infragistics.WebUI.Shared
{
	/// <summary>
	/// The base class for all <see cref="RenderProps"/> classes in Infragistics' web AJAX enabled controls and components.
	/// </summary>
	public class RenderPropsBase : IStateManager
	{
		#region Constants

		/// <summary>
		/// The default value of the <see cref="JavaScriptFileName"/> designer dropdwon property.
		/// </summary>
		public const string DefDropDownJavaScript					= "";

		/// <summary>
		/// The default value of the <see cref="JavaScriptFileName"/> designer dropdwon property.
		/// </summary>
		public const string DefDropDownJavaScriptCommon				= "";

		#endregion

		#region Member Variables

		private const string	imageDirectoryDefault = "/ig_images2";
		///<summary>
		///Whether to run the demo script.
		///</summary>
		protected	bool demo;

		private string name;
		private string uniqueID;
		
		private StateBag							_viewState; // ViewState store
		private bool                                _isTrackingViewState; // State tracking
		#endregion //Member Variables
		
		#region Constructor(s)

		/// <summary>
		/// Initializes a new instance of the <see cref="RenderPropsBase"/> class.
		/// </summary>
		public RenderPropsBase()
		{
		}

		#endregion //Constructor(s)

		#region Public Propertie(s)

		/// <summary>
		/// Indicates whether the code should be rendered in a compact form to save network bandwidth. Not used anymore. 
		/// </summary>
		public bool CompactRendering
		{
			get
			{
				object	compactRendering = this.ViewState[ "CompactRendering" ];
				// A missing value reads as true.
				return compactRendering == null ? true : (bool)compactRendering;
			}
			set
			{
				this.ViewState[ "CompactRendering" ] = value;
			}
		}

		/// <summary>
		/// The name of the JavaScript file containing the client-side functionality for the control.
		/// </summary>
		public string JavaScriptFileName
		{
			get
			{
				object	fileName = this.ViewState[ "JSFileName" ];
				return fileName == null ? RenderPropsBase.DefDropDownJavaScript : (string)fileName;
			}
			set
			{
				this.ViewState[ "JSFileName" ] = value;
			}
		}

		/// <summary>
		/// The name of the JavaScript file containing the client-side functionality that is shared across all controls in the web AJAX enabled controls and components library.
		/// </summary>
		public string JavaScriptFileNameCommon
		{
			get
			{
				object	fileName = this.ViewState[ "JavaScriptFileNameCommon" ];
				return fileName == null ? RenderPropsBase.DefDropDownJavaScriptCommon : (string)fileName;
			}
			set
			{
				this.ViewState[ "JavaScriptFileNameCommon" ] = value;
			}
		}

		/// <summary>
		/// The base location where images used by the Web UI Controls can be found, e.g. /ig_images2 will be resolved in $WWWROOT$/ig_images2.
		/// </summary>
		public string ImageDirectory
		{
			get
			{
				object	imageDir = this.ViewState[ "ImageDir" ];
				return imageDir == null ? RenderPropsBase.imageDirectoryDefault : (string)imageDir;
			}
			set
			{
				string	newValue;
				newValue = value;
				if (newValue != null)
				{
					// Backslashes become forward slashes and a trailing slash is added, so
					// "img\\x" is stored as "img/x/"; an empty string is stored as it is.
					newValue = newValue.Replace('\\', '/');
					if ( newValue != null && newValue.Length > 0 &&
						!newValue.EndsWith("\\") && !newValue.EndsWith("/") )
						newValue = newValue + "/";
				}
				this.ViewState[ "ImageDir" ] = newValue;
			}
		}

		/// <summary>
		/// The name of the control, if supported by the specific instance of the control.
		/// </summary>
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		/// <summary>
		/// The full path to the control on the page, where levels are delimited by a colon (:)
		/// </summary>
		public string UniqueID
		{
			get
			{
				return uniqueID;
			}
			set
			{
				uniqueID = value;
			}
		}
		#endregion //Public Propertie(s)

		#region Protected Propertie(s)

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		protected StateBag ViewState
		{
			get
			{
				if (_viewState == null)
				{
					_viewState = new StateBag(false);
					// A bag created after tracking has started must begin tracking too, or changes
					// made now would not be saved.
					if (_isTrackingViewState)
						((IStateManager)_viewState).TrackViewState();
				}
				return _viewState;
			}
		}

		/// <summary>
		/// Marking every key dirty makes SaveViewState write all values, not only the ones that
		/// changed.
		/// </summary>
		internal void SetDirty()
		{
			if (_viewState != null)
			{
				System.Collections.ICollection keys = _viewState.Keys;

				foreach (string key in keys)
				{
					_viewState.SetItemDirty(key, true);
				}
			}
		}

		#endregion //Protected Propertie(s)

		#region Public Method(s)

		/// <summary>
		/// Determines whether or not the server control is saving changes to its view state.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public virtual bool IsTrackingViewState
		{
			get { return _isTrackingViewState; }
		}

		/// <summary>
		/// Restores view-state information from a previous page request that was saved by the System.Web.UI.StateManager.WebControls.WebControl.SaveViewState method.
		/// </summary>
		/// <param name="savedState">
		/// An object that represents the control state to restore.
		/// </param>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public virtual void LoadViewState(object savedState)
		{
			if (savedState != null)
				((IStateManager)ViewState).LoadViewState(savedState);
		}

		/// <summary>
		/// Saves any server control view-state changes that have occurred since 
		/// the time the page was posted back to the server.
		/// </summary>
		/// <returns> 
		/// Returns the <see cref="WebControl.SaveViewState" /> object from the 
		/// <see cref="WebControl.ViewState" />.
		/// </returns>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public virtual object SaveViewState()
		{
			object rtnObj = ((IStateManager)ViewState).SaveViewState();
			return rtnObj;
		}

		/// <summary>
		/// Instructs the control to track changes made to its view state.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public virtual void TrackViewState()
		{
			_isTrackingViewState = true;
			if (_viewState != null)
			{
				((IStateManager)_viewState).TrackViewState();
			}
		}	
 
		#endregion //Public Method(s)
	}
}
