using System;
using System.Collections.Generic;

using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Web.DAL;

namespace ValteMex.Orion.Web
{
    public class Account
    {
        public string AccountID { get; set; }
        public string EncryptedPassword { get; set; }
        /// <summary>
        /// Not stored. Each read decrypts EncryptedPassword, and each write replaces it with the
        /// newly encrypted value.
        /// </summary>
        public string PlainTextPassword
        {
            get
            {
                return EncryptionHelper.DecryptPassword(EncryptedPassword);
            }
            set
            {
                this.EncryptedPassword = EncryptionHelper.EncryptPassword(value);
            }
        }
        public DateTime Expires { get; set; }
        public bool AccountEnabled { get; set; }
        public string MenuName { get; set; }
        public Int32 HomePageViewID { get; set; }
        public string DefaultNetObjectID { get; set; }
        public string DefaultNetObject { get; set; }
        public Int32 SummaryViewID { get; set; }
        public Int32 NodeDetailsViewID { get; set; }
        public Boolean AllowAdmin { get; set; }
        public Boolean AllowNodeManagement { get; set; }
        public Boolean AllowCustomize { get; set; }
        public Boolean AllowEventClear { get; set; }
        public DateTime LastLogin { get; set; }
        public string ReportFolder { get; set; }

        /// <summary>
        /// Gets or sets first level of limitation the account is assigned. This value is same as GroupID property value.
        /// </summary>
        public Int32 LimitationID1 { get; set; }
        /// <summary>
        /// Gets or sets second level of limitation the account is assigned. 0 if the account node is child of root node, otherwise ID of parent node.
        /// </summary>
        public Int32 LimitationID2 { get; set; }
        public Int32 LimitationID3 { get; set; }

        public Boolean ToolsetIntegration { get; set; }

        public Boolean DisableSessionTimeout { get; set; }

        /// <summary>
        /// Gets or sets value indicating whether the user account is local, domain or ad-hoc group
        /// </summary>
        public GroupAccountType AccountType { get; set; }

        /// <summary>
        /// Gets or sets group info associated with the user
        /// </summary>
        public string GroupInfo { get; set; }


        /// <summary>
        /// Gets or sets value which can be used when sorting multi group membership data to determine which collection of properties should be used.
        /// The lower the value, the higher the priority.
        /// </summary>
        public Int32 GroupPriority { get; set; }

        public string AccountSid { get; set; }

        public List<UserTab> UserTabs { get; set; }

        public List<UserSetting> UserSettings { get; set; }
    }

    public class UserTab
    {
        public Int32 TabID { get; set; }
        public string MenuBarID { get; set; }
    }

    public class UserSetting
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }
}
