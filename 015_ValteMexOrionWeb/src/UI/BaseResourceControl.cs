using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Text.RegularExpressions;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common;

namespace ValteMex.Orion.Web.UI
{
    /// <summary>
    /// Base class for all Web Resource user controls. Wraps all resource methods so that
    /// exceptions can be captured and dealt with before propogating up the stack.
    /// </summary>
    public abstract class BaseResourceControl : UserControl, IResource2, IResource
    {
        #region Converted Constant Declarations
        /// <summary>
        /// Const notAvailable = "not available for selection"
        /// </summary>
        public const string notAvailable = "not available for selection";
        #endregion

        /// <summary>
        /// Base logging object for all Orion Resources. This is setup to log to the same place
        /// as the rest the logging.
        /// </summary>
        private static readonly Log log = new Log();

        public ResourceInfo Resource;

        // is used for caching of instances in GetInterfaceInstance
        private Dictionary<Type, object> _instances = new Dictionary<Type, object>();

        /// <summary>
        /// Exceptions from the derived control's init and load are logged and replaced with an
        /// error control instead of failing the whole page.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            try
            {
                base.OnInit(e);
            }
            catch (Exception ex)
            {
                log.Error("Exception while initializing resource", ex);
                this.HandleResourceException(ex);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            try
            {
                base.OnLoad(e);
                OrionInclude.CoreFile("legacyevents.css").SetSection(OrionInclude.Section.Middle).SetOrder(100);
            }
            catch (Exception ex)
            {
                log.Error("Exception while loading resource", ex);
                this.HandleResourceException(ex);
            }
        }


        /// <summary>
        /// Take a given exception and wrap it in Resource error handling control that will
        /// show the error to the user.
        /// </summary>
        /// <remarks>
        /// NOTE - This method does not yet behave properly because the framework does not
        /// always log errors that happen in the OnLoad method from the PreRender event that
        /// allows us to load things into user interface controls.  This means we won't always
        /// see that the error has occurred.
        /// 
        ///<para>
        /// Resources that would like to handle exceptions themselves are encouraged to
        /// override the HandleResourceException method and do their own fancy exception
        /// handling.
        /// </para>
        /// </remarks>
        /// <param name="ex"></param>
        protected virtual void HandleResourceException(Exception ex)
        {
            // The resource's own controls are removed so that only the error display is shown.
            this.Controls.Clear();

            // Load the error handler from its .ascx file.
            BaseResourceExceptionControl error_handler = this.CreateExceptionHandlerControl(ex);

            if (error_handler != null)
            {                
                error_handler.Resource = Resource;
                this.Controls.Add(error_handler);
                if (!string.IsNullOrEmpty(EditURL))
                    error_handler.SetEditUrl(EditURL);
                error_handler.DataBind();
            }
        }

        /// <summary>
        /// Creates an handler control for exceptions.
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        public virtual BaseResourceExceptionControl CreateExceptionHandlerControl(System.Exception ex)
        {
            // If the loaded control is not a BaseResourceExceptionControl, the 'as' gives null and
            // the next line throws.
            BaseResourceExceptionControl error_handler = this.LoadControl("~/Orion/ResourceException.ascx") as BaseResourceExceptionControl;

            error_handler.Exception = ex;
            error_handler.Message = ex.Message;
            error_handler.InspectError();

            return error_handler;
        }

		public virtual string SubTitle 
		{
			get 
			{
				if (this.Resource != null)
					return this.Resource.SubTitle;
				else
					return string.Empty;
			}
		}

        public virtual string HelpLinkFragment
        {
            get
            {
                return string.Empty;
            }
            
        }

        /// <summary>
        /// Returns a message describing SQL errors
        /// </summary>
        public virtual string CustomSqlErrorMessage
        {
            get
            {
                return Core.Strings.Resources.WEB_SQL_ERR_1;
            }
        }

        public virtual string DetachURL
        {
            get
            {
                string url = string.Format("/Orion/DetachResource.aspx?ResourceID={0}&NetObject={1}",
                this.Resource.ID,
                HttpUtility.UrlEncode(this.Page.Request.QueryString["NetObject"]));
                // ThinAP is passed on so the detached page keeps the same mode.
                if (!string.IsNullOrEmpty(Request.QueryString["ThinAP"]))
                {
                    url = string.Format("{0}&ThinAP={1}" , url , HttpUtility.UrlEncode(Request.QueryString["ThinAP"]));
                }
                return url;
            }
        }

        public virtual string EditURL
        {
            get
            {
                string url =string.Format("/Orion/NetPerfMon/Resources/EditResource.aspx?ResourceID={0}",this.Resource.ID);
                if (!string.IsNullOrEmpty(Request["NetObject"]))
                {
                    url = string.Format("{0}&NetObject={1}", url, HttpUtility.UrlEncode(Request["NetObject"]));       
                }
                if (Page is OrionView)
                {
                    // The view ID is added only when the hosting page is an OrionView.
                    url = string.Format("{0}&ViewID={1}", url, ((OrionView)Page).ViewInfo.ViewID);  
                }
                if (!string.IsNullOrEmpty(Request.QueryString["ThinAP"]))
                {
                    url = string.Format("{0}&ThinAP={1}", url, HttpUtility.UrlEncode(Request.QueryString["ThinAP"]));
                }
                return url;
            }
        }

        public virtual string EditControlLocation
        {
            get
            {
                return string.Empty;
            }            
        }

        #region BaseResourceControl(BRC) Utility Methods

        public static string GetViewLink(NetObject netobject)
        {
            return GetViewLink(netobject.NetObjectID);
        }

        /// <summary>
        /// Used by BRC in Resource.ascx to get the NetObject Details link.
        /// </summary>
        /// <param name="netObjectId"></param>
        /// <returns></returns>
        public static string GetViewLink(string netObjectId)
        {
            string viewtype = NetObjectFactory.GetViewTypeForNetObject(netObjectId);
            string path = ViewManager.GetPagePathByViewType(viewtype);
            return string.Format("{0}?NetObject={1}", path, netObjectId);
        }
        #endregion

        #region IResourceSupportsInterfaces Members

        public virtual IEnumerable<Type> SupportedInterfaces { get { return RequiredInterfaces; } }
        public virtual IEnumerable<Type> RequiredInterfaces { get { return new Type[0]; } }

        #endregion

        /// <summary>
        /// Add a stylesheet to the current page. Will not create duplicates if the stylesheet
        /// is already included in the page.
        /// </summary>
        /// <param name="stylesheetPath"></param>
        [Obsolete("Use OrionInclude methods to add (Core / Module) file")]
        public void AddStylesheet(string stylesheetPath)
        {
            ControlHelper.AddStylesheet(this.Page, stylesheetPath);
        }

        /// <summary>
        /// Get the stylesheets which are currently added to the page header.
        /// </summary>
        /// <returns></returns>
        [Obsolete("There should be no valid use case to enumerate added stylesheets")]
        public List<string> GetCurrentStylesheets()
        {
            return ControlHelper.GetCurrentStylesheets(Page);
        }

        /// <summary>
        /// Reads an integer resource property, returning the default when it is missing or not a number
        /// </summary>
        /// <param name="name"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public int GetIntProperty(string name, int defaultValue)
        {
            int result;
            // Missing keys and values that are not numbers both return the default, e.g. "abc"
            // gives defaultValue.
            if (this.Resource.Properties.ContainsKey(name)
                && int.TryParse(this.Resource.Properties[name], out result))
            {
                return result;
            }
            else
            {
                return defaultValue;
            }
        }

        public string GetStringValue(string name, string defaultValue)
        {
            // A key that is present returns its stored value even when it is empty or null; the
            // default is used only when the key is absent.
            if (this.Resource.Properties.ContainsKey(name))
            {
                return this.Resource.Properties[name];
            }
            else
                return defaultValue;
        }

        protected object GetInterfaceInstance(Type t)
        {
            // Results are cached per control instance, including a null result when no parent
            // matches, so the parent chain is walked once per type.
            if (!_instances.ContainsKey(t))
            {
                this._instances[t] = GetInterfaceInstance(t, this);

                if (!_instances.ContainsKey(t))
                    this._instances.Add(t, null);
            }
            return this._instances[t];
        }

        static private object GetInterfaceInstance(Type t, Control startingPoint)
        {
            // The search starts at the parent, so the control itself never matches; the nearest
            // matching parent wins.
            Control current = startingPoint.Parent;

            while (current != null)
            {
                if (t.IsAssignableFrom(current.GetType()))
                {
                    return current;
                }
                current = current.Parent;
            }

            return null;
        }

        static public T GetInterfaceInstance<T>(Control startingPoint)
        {
            return (T)GetInterfaceInstance(typeof(T), startingPoint);
        }

        public T GetInterfaceInstance<T>()
        {
            return (T)GetInterfaceInstance(typeof(T));
        }

        public virtual string DisplayTitle { get { return this.Title; } }

        #region IResource Members

        public virtual ResourceLoadingMode ResourceLoadingMode
        {
            get { return ResourceLoadingMode.Synchronous; }
        }

        protected abstract string DefaultTitle { get; }

        public string Title
        {
            get
            {
                // A title that is null, empty or whitespace-only falls back to the derived class's
                // DefaultTitle.
                if (this.Resource == null ||
                    string.IsNullOrEmpty(this.Resource.Title) ||
                    string.IsNullOrEmpty(this.Resource.Title.Trim()))
                {
                    return this.DefaultTitle;
                }

                return this.Resource.Title;
            }
        }
        #endregion

        public string RemoveHTMLTags(string text)
        {
            // Removes anything from '<' to the nearest '>', across line breaks; a '<' with no
            // closing '>' is left as it is.
            return Regex.Replace(text, @"<(.|\n)*?>", string.Empty);
        }

        public string ReplaceHTMLTags(string text)
        {
            // Escapes only angle brackets; '&' and quotes are left unchanged.
            return text.Replace("<", "&lt;").Replace(">", "&gt;");
        }
    }
}
