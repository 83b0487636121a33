namespace ValteMex.Orion.Web
{
    using System;
    using System.Collections.Generic;
    using System.Linq;


    using ValteMex.Logging;
    using ValteMex.Orion.Web.DAL;

    /// <summary>
    /// This class helps us record information about the user selection during the
    /// user wizard so that we can back out or move forward as needed.
    /// </summary>
    public class AccountWorkflowManager
    {
        /// <summary>
        /// The list of steps available in the process of adding accounts.
        /// </summary>
        public enum AddAccountStep
        {
            Unknown = 0,
            SelectType = 1,
            AddSqlUser = 2,
            AddWindowsUsers = 3,
            AddWindowsGroups = 4,
            SelectAccounts = 5,
            SetProperties = 6,
            Cancel = 7,
            Completed = 8
        };

        const string ThisClassID = "AccountWorkflowManager";
        const string DefaultReturnUrl = "~/Orion/Admin/Accounts/Accounts.aspx";

        // Member variables
        private Dictionary<AddAccountStep, string> _step2Url;
        private AddAccountStep _step;
        /// <summary>
        /// A step together with the page URL the user was on when it was recorded.
        /// </summary>
        protected struct StepInfo
        {
            public AddAccountStep step; 
            public string url;
        }
        List<StepInfo> _history;
        List<string> _accounts;
        private string _tmpAccountID;

        // Logging
        private static Log _log;

        /// <summary>
        /// List containing names of all AD accounts in organization (Groups and Users).
        /// Only sids of accounts we use are fetched to speed up search.
        /// </summary>
        private List<AccountInfo> _allAdAccounts;

        /// <summary>
        /// Private constructor. Use Init() to initialize a manager and get to it by calling CurrentStep, Next or Back.
        /// </summary>
        /// <param name="returnUrl"></param>
        private AccountWorkflowManager(string returnUrl)
        {
            // The wizard URL table. The Cancel entry holds the return URL chosen in Init.
            _step2Url = new Dictionary<AddAccountStep, string>(6);
            _step2Url.Add(AddAccountStep.Cancel, returnUrl);
            _step2Url.Add(AddAccountStep.SelectType, "~/Orion/Admin/Accounts/Add/SelectAccountType.aspx");
            _step2Url.Add(AddAccountStep.AddSqlUser, "~/Orion/Admin/Accounts/Add/OrionAccount.aspx?AccountType=Orion");
            _step2Url.Add(AddAccountStep.AddWindowsUsers, "~/Orion/Admin/Accounts/Add/WindowsAccount.aspx?AccountType=Individual");
            _step2Url.Add(AddAccountStep.AddWindowsGroups, "~/Orion/Admin/Accounts/Add/WindowsAccount.aspx?AccountType=Group");
            _step2Url.Add(AddAccountStep.SetProperties, "~/Orion/Admin/Accounts/EditAccount.aspx?ReturnTo=" + ReferrerRedirectorBase.ReferrerEncode(returnUrl));
            _step = AddAccountStep.SelectType;
            _history = new List<StepInfo>(2);
            // The instance registers itself in session as it is built, so creating it is enough to
            // make it the current manager. Without a session, it cannot exist.
            if (System.Web.HttpContext.Current.Session != null)
            {
                System.Web.HttpContext.Current.Session.Add(ThisClassID, this);
            }
            else
            {
                throw new ArgumentNullException("Session is required to store istance of AccountWorkflowManager, but it is null.");
            }
        }

        /// <summary>
        /// Kills the existing manager and recreates the workflow as directed either in the query string or (for postbacks) in the 
        /// session, defaulting to /Orion/Admin/Accounts/Add/SelectAccountType.aspx. 
        /// </summary>
        public static void Init()
        {
            System.Web.HttpRequest req = System.Web.HttpContext.Current.Request;
            // An existing manager is discarded, so its return URL, accounts and history are not
            // carried into the new workflow.
            AccountWorkflowManager mgr = GetManager(false);
            if (mgr != null)
            {
                mgr._step = AddAccountStep.SelectType;
                System.Web.HttpContext.Current.Session.Remove(ThisClassID);
            }
            // Group mode comes from either AccountType=Group in the query string or a session
            // value of "group", compared without regard to case. Group mode returns to the account
            // groups page.
            if (req != null && req.QueryString["AccountType"] != null && req.QueryString["AccountType"].Equals("Group", StringComparison.InvariantCultureIgnoreCase)
                || System.Web.HttpContext.Current.Session["AccountType"] is string && ((string)(System.Web.HttpContext.Current.Session["AccountType"])).Equals("group", StringComparison.InvariantCultureIgnoreCase))
                new AccountWorkflowManager("~/Orion/Admin/Accounts/AccountGroups.aspx");
            else
                new AccountWorkflowManager(DefaultReturnUrl);
        }

        /// <summary>
        /// Records the user's current step and returns the URL for the next step.
        /// </summary>
        /// <param name="step">The user's current step.</param>
        /// <returns>The URL for the next step.</returns>
        public static string Next(AddAccountStep step)
        {
            // Without a manager, every step falls back to the default accounts page.
            AccountWorkflowManager mgr = GetManager(false);
            if (mgr == null)
            {
                return DefaultReturnUrl;
            }
            string url;
            switch (step)
            {
                case AddAccountStep.Cancel:
                    return Cancel();
                case AddAccountStep.AddSqlUser:
                case AddAccountStep.AddWindowsUsers:
                case AddAccountStep.AddWindowsGroups:
                    // The type-specific add pages are returned directly and are not recorded in
                    // history.
                    return mgr._step2Url[step];
                case AddAccountStep.SetProperties:
                    url = mgr._step2Url[step];
                    // Only the first pending account is passed on. With none, the guest account is
                    // edited.
                    if (mgr._accounts != null && mgr._accounts.Count > 0)
                    {
                        string accountId = mgr._accounts[0];
                        
                        url += "&AccountID=" + System.Web.HttpContext.Current.Server.UrlEncode(accountId);
                    }
                    else
                    {
                        url += "&AccountID=guest";
                    }

                    // AccountType is taken from the step recorded before this call, not from the
                    // step argument.
                    switch (mgr._step)
                    {
                        case AddAccountStep.AddSqlUser:
                            url += "&AccountType=Orion";
                            break;
                        case AddAccountStep.AddWindowsUsers:
                            url += "&AccountType=Individual";
                            break;
                        case AddAccountStep.AddWindowsGroups:
                            url += "&AccountType=Group";
                            break;
                        case AddAccountStep.SelectAccounts:
                            url += "&AccountType=Edit";
                            break;
                        default:
                            break;
                    }
                    // History holds at most one entry, the page that led to the properties step.
                    // Back returns there.
                    mgr._history.Clear();

                    if (System.Web.HttpContext.Current.Request != null)
                    {
                        // Do not add "Asmx" to the history as it may contain sensitive data (passwords);
                        // Also it will break the step history functionality
                        if (!System.Web.HttpContext.Current.Request.Url.PathAndQuery.Contains(".asmx"))
                        {
                            mgr._history.Add(new StepInfo() {step = mgr._step, url = System.Web.HttpContext.Current.Request.Url.PathAndQuery});
                        }
                        else
                        {
                            mgr._history.Add(new StepInfo() {step = mgr._step, url = DefaultReturnUrl});
                        }
                    }
                    return url;
                case AddAccountStep.Completed:
                    // Completing ends the workflow, but the caller gets the default page, not the
                    // stored return URL.
                    Cancel();
                    break;
            }
            return DefaultReturnUrl;
        }

        /// <summary>
        /// Determines what the user's prior step was and returns the URL for that step.
        /// </summary>
        /// <returns>The URL for the next step.</returns>
        public static string Back()
        {
            // Passing true redirects to the default page when no manager is in session.
            AccountWorkflowManager mgr = GetManager(true);
            // The add pages go back to type selection. SetProperties goes back to the recorded
            // page, or to type selection if none was recorded.
            switch (mgr._step)
            {
                case AddAccountStep.AddSqlUser:
                case AddAccountStep.AddWindowsUsers:
                case AddAccountStep.AddWindowsGroups:
                    return mgr._step2Url[AddAccountStep.SelectType];
                case AddAccountStep.SetProperties:
                    if (mgr._history.Count > 0)
                    {
                        return mgr._history[0].url;
                    }
                    return mgr._step2Url[AddAccountStep.SelectType];
                default:
                    return DefaultReturnUrl;
            }
        }

        /// <summary>
        /// Cleans up the manager and returns the URL for the return step specified during Init().
        /// </summary>
        /// <returns>The Return-To URL.</returns>
        public static string Cancel()
        {
            AccountWorkflowManager mgr = GetManager(false);
            if (mgr != null)
            {
                // Removing the session entry ends the workflow. Later calls see no manager until
                // Init runs again.
                System.Web.HttpContext.Current.Session.Remove(ThisClassID);
                return mgr._step2Url[AddAccountStep.Cancel];
            }
            return DefaultReturnUrl;
        }

        /// <summary>
        /// The user's current step.
        /// </summary>
        public static AddAccountStep CurrentStep 
        { 
            get
            {
                AccountWorkflowManager mgr = GetManager(false);
                return (null == mgr) ? AddAccountStep.Unknown : mgr._step;
            }
            set
            {
                AccountWorkflowManager mgr = GetManager(false);
                if (mgr != null)
                {
                    // Override whatever the current step is with the passed value
                    mgr._step = value;
                    return;
                }

                // No manager has been set up; don't try to create one unless we specifically know it already exists
                switch (value)
                {
                    case AddAccountStep.SelectType:
                        // Initialize a new manager unless one is already present
                        Init();
                        return;
                    case AddAccountStep.SelectAccounts:
                    case AddAccountStep.AddSqlUser:
                    case AddAccountStep.AddWindowsUsers:
                    case AddAccountStep.AddWindowsGroups:
                        // Initialize a new manager unless one is already present
                        Init();

                        // Tell it what its initial state should be
                        mgr = GetManager(true);
                        // Init always starts at SelectType, so the step is forced here.
                        mgr._step = value;
                        return;
                    default:
                        // Invalid option for a starting step! Remove any manager object - it's useless
                        // One will be created when an AdminUserWizard control needs it
                        Cancel();
                        return;
                }
            }
        }

        /// <summary>
        /// List of accounts that need attention at this moment.
        /// </summary>
        public static List<string> Accounts
        {
            get
            {
                AccountWorkflowManager mgr = GetManager(false);
                return (null == mgr) ? null : mgr._accounts;
            }
            set
            {
                AccountWorkflowManager mgr = GetManager(false);
                if (mgr != null)
                {
                    // A copy is stored so that later changes to the caller's list do not change
                    // the workflow's list.
                    if (value == null)
                        mgr._accounts = null;
                    else
                        mgr._accounts = new List<string>(value);
                }
            }
        }

        /// <summary>
        /// The ID of the account we are adding or editing
        /// </summary>
        public static string TmpAccountID
        {
            get
            {
                AccountWorkflowManager mgr = GetManager(false);
                if (null == mgr)
                    return null;
                return mgr._tmpAccountID;
            }
            set
            {
                AccountWorkflowManager mgr = GetManager(false);
                if (null == mgr)
                    return;
                mgr._tmpAccountID = value;
            }
        }
               
        /// <summary>
        /// List containing names of all AD accounts in organization (Groups and Users).
        /// Only sids of accounts we use are fetched to speed up search.
        /// </summary>
        internal static List<AccountInfo> AllAdAccounts
        {
            get
            {
                AccountWorkflowManager mgr = GetManager(false);
                return (null == mgr) ? null : mgr._allAdAccounts;
            }
            set
            {
                AccountWorkflowManager mgr = GetManager(false);
                if (null == mgr)
                    return;
                mgr._allAdAccounts = value;
            }
        }

        /// <summary>
        /// Returns the instance of itself stored in session. Used as a 
        /// Singleton pattern.
        /// </summary>
        /// <param name="redirectIfNotFound">Redirect to default url if the manager doesn't already exist?</param>
        /// <returns>The active manager, or null if it doesn't exist and redirectIfnotFound is false.</returns>
        private static AccountWorkflowManager GetManager(bool redirectIfNotFound)
        {
            // A missing session is treated the same as a missing manager. When redirecting,
            // Response.Redirect ends the request before the cast below.
            if (System.Web.HttpContext.Current.Session == null || System.Web.HttpContext.Current.Session[ThisClassID] == null)
            {
                if (redirectIfNotFound && System.Web.HttpContext.Current.Response != null)
                    System.Web.HttpContext.Current.Response.Redirect(DefaultReturnUrl);
                else
                    return null;
            }
            return (AccountWorkflowManager)System.Web.HttpContext.Current.Session[ThisClassID];
        }

        /// <summary>
        /// Sets AccountSID of the given account to its SID (added for F12 upgrade compatibility).
        /// </summary>
        /// <remarks>No action is taken if the given account is not a Windows Account.</remarks>
        /// <param name="accountId">Identifier of the account or a null reference if the account does not exist.</param>
        public static void TryToAddSidToAccount(string accountId)
        {
            if (accountId == null || !accountId.Contains("\\") || null == AllAdAccounts)
                return;

            try
            {
				//	Maintains backwards compatibility with account ids not storing SIDs in AccountID
                string[] parts = accountId.Split(new char[] { '\\' });
                // Domain and user name are matched without regard to case. An id with extra
                // backslashes is matched on its first two segments only.
                AccountInfo account = AllAdAccounts.FirstOrDefault(
                    o => o.NetBIOSDomain.Equals(parts[0], StringComparison.OrdinalIgnoreCase) &&
                         o.UserName.Equals(parts[1], StringComparison.OrdinalIgnoreCase));

                if ((null != account) && (null != account.Sid))
                {
                    MembershipAccountDAL.UpdateAccountIdOrSid(accountId, account.Sid);
                }
            }
            catch (Exception ex)
            {
                if (_log == null)
                    _log = new Log();
                _log.ErrorFormat("Failed to get SID for account {0}. Details: {1}", accountId, ex.ToString());
            }
        }
    }
}
