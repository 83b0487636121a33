/*
 * Drives the asynchronous loading of top resources on a page. Each resource registers the key of
 * its pending query result, and a timer inside a conditional UpdatePanel polls the host through
 * partial postbacks until every registered resource has finished binding its data. The registry of
 * resource IDs to result keys and the per-resource finished and cancelled flags are kept in
 * ViewState, so they survive between those postbacks. OnInit must run before GetCurrent can find
 * the host, because it stores the host in Page.Items. When all resources are finished, the time
 * since RenderStarted is logged as a page-load statistic, and OnPreRender disables the timer.
 */
using System;
using System.Linq;
using System.Web.UI;
using System.Collections.Generic;

using ValteMex.Logging;
using ValteMex.Netflow.Web.Reporting;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Config;

namespace ValteMex.Netflow.Web.UI
{
    public sealed class AjaxResourceHost : Control 
    {
        private static readonly Log myLog = new Log();
        /// <summary>
        /// Created in OnInit; CheckUpdate recalculates its Interval on every tick, and OnPreRender
        /// sets Enabled.
        /// </summary>
        private Timer _timer;
        private UpdatePanel _pnl;

        /// <summary>
        /// If no value has been stored, each read returns the current time, so elapsed times
        /// measured from it come out near zero.
        /// </summary>
        public DateTime RenderStarted 
        { 
            get 
            {
                // Ajax postback doesn't retain render time
                if (this.ViewState["AjaxResourceHost.RenderStarted"] == null)
                    return DateTime.Now;
                
                return (DateTime)this.ViewState["AjaxResourceHost.RenderStarted"];
            }
            set { this.ViewState["AjaxResourceHost.RenderStarted"] = value; }
        }

        /// <summary>
        /// The getter returns the dictionary held in ViewState, so changes to it change the stored
        /// state. When nothing is stored, it returns a new empty dictionary that is not saved,
        /// which is why RegisterResource and UnregisterResource write the dictionary back through
        /// the setter.
        /// </summary>
        public Dictionary<int, object> ResourceRegistry
        {
            get
            {
                if (ViewState["ResourceRegistry"] != null)
                    return (Dictionary<int, object>)ViewState["ResourceRegistry"];
                else
                    return new Dictionary<int, object>();
            }
            set
            {
                ViewState["ResourceRegistry"] = value;
            }
        }

        /// <summary>
        /// Returns null if no host on this page has run OnInit, because the lookup goes through
        /// Page.Items.
        /// </summary>
        public static AjaxResourceHost GetCurrent(Page page)
        {
            if (page == null) throw new ArgumentNullException("page");
            return page.Items[typeof(AjaxResourceHost)] as AjaxResourceHost;
        }

        protected override void OnInit(EventArgs e)
        {
            // Storing the instance under its type key lets GetCurrent find it from any control
            // during the same request.
            Page.Items[typeof(AjaxResourceHost)] = this;
            _pnl = new UpdatePanel();
            // In conditional mode the panel refreshes only for postbacks from its own children,
            // here the timer, and not for every asynchronous postback on the page.
            _pnl.UpdateMode = UpdatePanelUpdateMode.Conditional;
            _pnl.ID = "AjaxHostUpdatePanel";
            _pnl.RenderMode = UpdatePanelRenderMode.Inline;
           

            _timer = new Timer();
            // The first interval is the delay configured for zero elapsed time; CheckUpdate
            // replaces it on each tick.
            _timer.Interval = ModuleConfig.GetLoadingDelayForThreshold(0);
            _timer.Tick += OnTimer;
            _pnl.ContentTemplateContainer.Controls.Add(_timer);
            Controls.Add(_pnl);

            base.OnInit(e);
        }

        public void OnTimer(object sender, EventArgs e)
        {
            CheckUpdate();
        }

        public bool CheckUpdate()
        {
            // The elapsed milliseconds since RenderStarted choose the next polling delay; for
            // example, 2500 ms elapsed asks ModuleConfig for the delay that applies at 2500.
            int renderTime = (int)(DateTime.Now - RenderStarted).TotalMilliseconds;
            _timer.Interval = ModuleConfig.GetLoadingDelayForThreshold(renderTime);
            myLog.DebugFormat("Interval for timer now set to: {0} (after {1})", _timer.Interval, renderTime);

            var regs = ResourceRegistry;

            // Every result is marked live before any resource is checked and unmarked afterwards,
            // before AsyncResultManager.CleanUp runs.
            foreach (var controlID in regs.Keys)
            {
                AsyncResultManager.MarkResultAsLive(regs[controlID], true);
            }

            bool allFinished = true;
            foreach (var controlID in regs.Keys)
            {
                // A cancelled resource is finished after one more FinishDataBinding call, whatever
                // that call returns; any other resource is finished only when FinishDataBinding
                // returns true.
                if (!Finished(controlID))
                {
                    // If no control matches the ID, res is null and the call below throws. The
                    // general catch then passes it to ForceFinish, which marks the resource
                    // finished.
                    TopResourceBase res = FindResource(controlID, Page);
                    try
                    {
                        if (!Cancelled(controlID))
                        {
                            IAsyncNTAResult result = AsyncResultManager.GetResult(regs[controlID]);
                            if (res.FinishDataBinding())
                                SetFinished(controlID);
                        }
                        else
                        {
                            res.FinishDataBinding();
                            SetFinished(controlID);
                        }
                    }
                    catch (KeyNotFoundException e)
                    {
                        // Key is not present anymore(lost during process of asp.net state backup), 
                        // we can resolve it by deleting key from ViewState
                        regs.Remove(controlID);
                        // The entry was removed from the dictionary being enumerated, so the
                        // method returns false at once. The remaining resources, the unmarking
                        // loop and CleanUp are left for the next tick.
                        ForceFinish(controlID, e, res);
                        return false;
                    }
                    catch (Exception exception)
                    {
                        // Any other failure ends that resource as finished with an error, so one
                        // failing resource does not keep the timer running.
                        ForceFinish(controlID, exception, res);
                    }
                }
                // allFinished becomes false if any resource is still unfinished after this pass.
                allFinished &= Finished(controlID);
            }

            foreach (var controlID in regs.Keys)
            {
                AsyncResultManager.MarkResultAsLive(regs[controlID], false);
            }

            AsyncResultManager.CleanUp();

            if (allFinished)
            {
                // page load finished, time to log it
                DateTime loadEnd = DateTime.Now;

                // Measured from the stored RenderStarted, so across partial postbacks it spans the
                // whole time from the first render to the last resource finishing.
                var initialRenderTime = (loadEnd - RenderStarted).TotalMilliseconds;

                NetFlowPageLoadStatsDAL.LogPageLoadStatisticAsync(loadEnd, Page.Request.Url.ToString(), Page.Title, NetFlowPageLoadStatsDAL.StatType.AjaxPageLoad, initialRenderTime);
            }

            return allFinished;
        }

        /// <summary>
        /// Sets the finished flag before the null check, so a control that could not be found is
        /// still no longer polled. A found control gets HasError set and one last FinishDataBinding
        /// call; if that call fails, the failure is only logged.
        /// </summary>
        private void ForceFinish(int controlID, Exception ex, TopResourceBase res)
        {
            // {0} is the line break and {1} to {3} are the message, stack trace and resource; the
            // exception itself is passed as an extra trailing argument.
            myLog.ErrorFormat(
                "Message: {1};{0}Stack trace: {2};{0}Resource: {3}",
                Environment.NewLine, ex.Message, ex.StackTrace, res, ex);
            SetFinished(controlID);
            if (res == null)
                return;
            res.HasError = true;
            try
            {
                res.FinishDataBinding();
            }
            catch (Exception exInner)
            {
                myLog.Error(exInner.Message, exInner);
            }
        }

        /// <summary>
        /// Registering an ID that already exists replaces its result key.
        /// </summary>
        public void RegisterResource(int resourceID, object resultKey)
        {
            var regs = ResourceRegistry;
            regs[resourceID] = resultKey;
            ResourceRegistry = regs;
        }

        /// <summary>
        /// Also removes both ViewState flags, so if the same ID is registered again it starts as
        /// pending.
        /// </summary>
        public void UnregisterResource(int resourceID)
        {
            var regs = ResourceRegistry;
            if (regs.ContainsKey(resourceID))
            {
                regs.Remove(resourceID);
            }
            ViewState.Remove(String.Format("R:{0}", resourceID));
            ViewState.Remove(String.Format("RC:{0}", resourceID));
            ResourceRegistry = regs;
        }

        public object GetKey(int resourceID)
        {
            // Returns null for an ID that is not registered.
            return ResourceRegistry.ContainsKey(resourceID) ? ResourceRegistry[resourceID] : null;
        }

        /// <summary>
        /// True only for a registered ID that has no finished flag.
        /// </summary>
        public bool Pending(int resourceID)
        {
            return ResourceRegistry.ContainsKey(resourceID) && !Finished(resourceID);
        }

        public bool Finished(int resourceID)
        {
            // Only the presence of the "R:" entry matters. SetFinished stores it, and within this
            // class only UnregisterResource removes it.
            return null != ViewState[String.Format("R:{0}", resourceID)];
        }

        /// <summary>
        /// Every registered resource gets the cancelled flag, including finished ones. Unfinished
        /// ones also have their query cancelled and get one FinishDataBinding call, and any failure
        /// is logged only at debug level; CheckUpdate later finishes them through its cancelled
        /// branch.
        /// </summary>
        public void CancelAll()
        {
            var regs = ResourceRegistry;
            foreach (var controlID in regs.Keys)
            {
                if (!Finished(controlID))
                {
                    TopResourceBase res = FindResource(controlID, Page);
                    try
                    {
                        IAsyncNTAResult result = AsyncResultManager.GetResult(regs[controlID]);
                        result.Cancel("Cancelled by user.");
                        res.FinishDataBinding();
                    }
                    catch (Exception exception)
                    {
                        myLog.Debug(exception.Message, exception);
                    }
                }
                SetCancelled(controlID);
            }
        }

        public bool Cancelled(int resourceID)
        {
            return null != ViewState[String.Format("RC:{0}", resourceID)];
        }

        /// <summary>
        /// For an unregistered ID the indexer throws; the exception is caught and logged, and the
        /// cancelled flag is set anyway.
        /// </summary>
        public void Cancel(int resourceID)
        {
            try
            {
                object key = ResourceRegistry[resourceID];
                IAsyncNTAResult result = AsyncResultManager.GetResult(key);
                result.Cancel("Cancelled by user");
            }
            catch (Exception e)
            {
                myLog.DebugFormat("Caught exception cancelling query for ResourceID {0}: {1}", resourceID, e);
            }
            SetCancelled(resourceID);
        }

        protected override void OnPreRender(EventArgs e)
        {
            // The timer keeps running only while at least one registered resource has no finished
            // flag.
            _timer.Enabled = ResourceRegistry.Keys.Any(n => !Finished(n));

            // The service reference and the client script are added only on the first,
            // non-postback request.
            if (!Page.IsPostBack)
            {
                
                ScriptManager.GetCurrent(Page).Services.Add(new ServiceReference("~/Orion/TrafficAnalysis/WebServices/ResourceService.asmx"));                

                string cancelAllScript = "<script type=\"text/javascript\">";
                // Holds every result key followed by "|", so keys A and B give "A|B|"; pageUnload
                // passes this string to ResourceService.RemoveAsyncResults.
                string resourcesID = "";

                var regs = ResourceRegistry;
                if (regs != null)
                {
                    foreach (object val in regs.Values)
                        resourcesID += val.ToString() + "|";

                    // endRequest marks server errors whose message contains ': 0' as handled and
                    // shows an alert for ': 404'. pageUnload uses the ASP.NET AJAX naming
                    // convention, under which the framework calls it when the page unloads.
                    cancelAllScript = cancelAllScript + @"
    function endRequest(sender, e) 
    {
        err = e.get_error();
                    
        if (err != null)        
        {
            if (err.name == 'Sys.WebForms.PageRequestManagerServerErrorException')          
            {
                // In FireFox error message ends with 0
                if (err.message.indexOf(': 0') > 0) 
                {
                    e.set_errorHandled(true);                    
                }

                // In IE we can warn user that he can modify master page to avoid 404 error
                if (err.message.indexOf(': 404') > 0)
                {
                    alert(err.message+'\n\n'+'This error message could be caused by action=\'#\' in \\Web\\Orion\\OrionMasterPage.master file.\nTry to remove action statement from the file.');
                    e.set_errorHandled(true);   // to avoid showing err. message twice
                }
            }
        } // err != null
    } // endRequest

    function succeedRequestResult( result, ctrl ){}
    function failedRequestResult( result, ctrl ){}

    function pageUnload()
    {
        // cancel/remove results for all resources
        ResourceService.RemoveAsyncResults('" + resourcesID + @"');
    }

    // suppress warning message on FF, it's harmless. 
    // when we press F5 and page is not fully loaded we've got error Sys.WebForms.PageRequestManagerParserErrorException.
    // For now we suppress this error. TODO: more investigation
    Sys.WebForms.PageRequestManager.getInstance().add_endRequest(endRequest);                   
    
    </script>";

                    // Registered under a fixed key, so the script is emitted once per page.
                    Page.ClientScript.RegisterStartupScript(this.GetType(), "cancelall", cancelAllScript);
                }
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // Only the children are written, so the host adds no wrapper element of its own.
            base.RenderChildren(writer);
        }

        #region View/Hide

        /// <summary>
        /// Sets only the "RC:" flag; the resource stays unfinished until CheckUpdate or ForceFinish
        /// marks it finished.
        /// </summary>
        public void SetCancelled(int resourceID)
        {
            ViewState[String.Format("RC:{0}", resourceID)] = true;
        }

        public void SetFinished(int resourceID)
        {
            ViewState[String.Format("R:{0}", resourceID)] = true;
        }

        #endregion

        /// <summary>
        /// Searches depth-first and returns the first TopResourceBase whose Resource.ID matches. A
        /// TopResourceBase with a different ID is skipped along with its children, and null means
        /// nothing matched.
        /// </summary>
        private TopResourceBase FindResource(int resourceID, Control root)
        {
            foreach (Control c in root.Controls)
            {
                TopResourceBase res = c as TopResourceBase;
                if (null != res)
                {
                    if (res.Resource.ID != resourceID)
                        continue;
                    else
                        return res;
                }
                res = FindResource(resourceID, c);
                if (null != res)
                    return res;
            }
            return null;
        }
    }
}
