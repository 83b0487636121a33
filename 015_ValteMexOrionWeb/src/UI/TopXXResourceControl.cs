/*
 * Base for web resources that list the top N items of some metric. OnInit reads the resource's
 * MaxRecords, Title, SubTitle and Edit properties into the record limit, the shown titles and the
 * edit flag. Derived classes supply TitleTemplate, a format string with one placeholder for the
 * count. The public Format helpers convert a bound value and format it against warning and error
 * thresholds read from settings, and return an empty string on any failure.
 */
using System;
using System.Web;
using System.Web.UI;
using ValteMex.Orion.Web.DAL;
using ValteMex.Orion.Web.UI;
using ValteMex.Orion.Core.Web;
using ValteMex.Orion.Core.Strings;

namespace ValteMex.Orion.Web.UI
{
public abstract class TopXXResourceControl : BaseResourceControl
{
    private int maxRecords;
    private bool enableEdit;

    /// <summary>
    /// Must contain one {0} placeholder, which receives "XX" for DefaultTitle and the record count
    /// in OnInit.
    /// </summary>
    protected abstract string TitleTemplate { get; }

    /// <summary>
    /// Holds the value set in OnInit, so reading it before base.OnInit has run gives 0.
    /// </summary>
    protected int MaxRecords
    {
        get { return maxRecords; }
        set { maxRecords = value; }
    }

    protected bool EnableEdit
    {
        get { return enableEdit; }
        set { enableEdit = value; }
    }

    /// <summary>
    /// Each threshold property fetches its setting through SettingsDAL on every read, with no
    /// caching, so each threshold-based format call below makes two settings lookups.
    /// </summary>
    private static OrionSetting BufferMissError
    {
        get { return SettingsDAL.GetSetting("NetPerfMon-BufferMisses-Error"); }
    }

    private static OrionSetting BufferMissWarning
    {
        get { return SettingsDAL.GetSetting("NetPerfMon-BufferMisses-Warning"); }
    }

    private static OrionSetting CPULoadError
    {
        get { return SettingsDAL.GetSetting("NetPerfMon-CPULoad-Error"); }
    }

    private static OrionSetting CPULoadWarning
    {
        get { return SettingsDAL.GetSetting("NetPerfMon-CPULoad-Warning"); }
    }

    private static OrionSetting DiskSpaceError
    {
        get { return SettingsDAL.GetSetting("NetPerfMon-DiskSpace-Error"); }
    }

    private static OrionSetting DiskSpaceWarning
    {
        get { return SettingsDAL.GetSetting("NetPerfMon-DiskSpace-Warning"); }
    }

    private static OrionSetting ErrorsDiscardsError
    {
        get { return SettingsDAL.GetSetting("NetPerfMon-ErrorsDiscards-Error"); }
    }

    private static OrionSetting ErrorsDiscardsWarning
    {
        get { return SettingsDAL.GetSetting("NetPerfMon-ErrorsDiscards-Warning"); }
    }

    private static OrionSetting PacketLossError
    {
        get { return SettingsDAL.GetSetting("NetPerfMon-PercentLoss-Error"); }
    }

    private static OrionSetting PacketLossWarning
    {
        get { return SettingsDAL.GetSetting("NetPerfMon-PercentLoss-Warning"); }
    }

    private static OrionSetting PercentMemoryError
    {
        get { return SettingsDAL.GetSetting("NetPerfMon-PercentMemoryUsed-Error"); }
    }

    private static OrionSetting PercentMemoryWarning
    {
        get { return SettingsDAL.GetSetting("NetPerfMon-PercentMemoryUsed-Warning"); }
    }

    private static OrionSetting IfPercentUtilizationError
    {
        get { return SettingsDAL.GetSetting("NetPerfMon-PercentUtilization-Error"); }
    }

    private static OrionSetting IfPercentUtilizationWarning
    {
        get { return SettingsDAL.GetSetting("NetPerfMon-PercentUtilization-Warning"); }
    }

    private static OrionSetting ResponseTimeError
    {
        get { return SettingsDAL.GetSetting("NetPerfMon-ResponseTime-Error"); }
    }

    private static OrionSetting ResponseTimeWarning
    {
        get { return SettingsDAL.GetSetting("NetPerfMon-ResponseTime-Warning"); }
    }

    /// <summary>
    /// With a template such as "Top {0} Nodes", the default title reads "Top XX Nodes" before any
    /// count is known.
    /// </summary>
    protected override string DefaultTitle
    {
        get { return String.Format(TitleTemplate, "XX"); }
    }

    /// <summary>
    /// Interface edits get the plain URL; every other type also gets HideInterfaceFilter=True and
    /// ShowVolumeFilter=True. The enum value is written by name, so ResourceID 12 on view 3 for
    /// Nodes gives
    /// EditTopXX.aspx?Type=Nodes&amp;ResourceID=12&amp;ViewID=3&amp;HideInterfaceFilter=True&amp;ShowVolumeFilter=True.
    /// Resource.View must be set.
    /// </summary>
    protected string CreateEditUrl(EditNetObjectType editNetObjectType)
    {
        string editUrl = string.Empty;

        if (editNetObjectType.Equals(EditNetObjectType.Interfaces))
            editUrl =
                String.Format(
                    "/Orion/NetPerfMon/Resources/TopXX/EditTopXX.aspx?Type={0}&ResourceID={1}&ViewID={2}",
                    editNetObjectType, Resource.ID, Resource.View.ViewID);
        else
            editUrl =
                String.Format(
                    "/Orion/NetPerfMon/Resources/TopXX/EditTopXX.aspx?Type={0}&ResourceID={1}&ViewID={2}&HideInterfaceFilter=True&ShowVolumeFilter=True",
                    editNetObjectType, Resource.ID, Resource.View.ViewID);

        // When the current request carries a NetObject value, it is URL-encoded and appended as
        // NetObject.
        if (!string.IsNullOrEmpty(Request["NetObject"]))
            editUrl = string.Format("{0}&NetObject={1}", editUrl, HttpUtility.UrlEncode(Request["NetObject"]));

        return editUrl;
    }

    protected override void OnInit(EventArgs e)
    {
        base.OnInit(e);

        // A missing or non-integer value gives 10. TryParse writes 0 into the field when it fails,
        // and the assignment below then overwrites it. Parsed values are kept as they are, so "0"
        // or "-5" pass through unchanged.
        if ((string.IsNullOrEmpty(Resource.Properties["MaxRecords"])
            || !int.TryParse(Resource.Properties["MaxRecords"], out this.maxRecords)))
        {
            MaxRecords = 10;
        }

        if (!string.IsNullOrEmpty(Resource.Properties["Title"]))
        {
            Resource.Title = Resource.Properties["Title"];
        }
        else
        {
            // With no stored title, the template is filled with the count; for example, MaxRecords
            // 10 gives "Top 10 Nodes" for the template above.
            Resource.Title = String.Format(this.TitleTemplate, this.MaxRecords);
        }

        if (!string.IsNullOrEmpty(Resource.Properties["SubTitle"]))
            Resource.SubTitle = Resource.Properties["SubTitle"];
        else
            Resource.SubTitle = string.Empty;

        // Editing stays on unless Edit equals "False", ignoring case: "false" turns it off, while
        // "no" or "0" leave it on.
        EnableEdit = (string.IsNullOrEmpty(Resource.Properties["Edit"])
            || !Resource.Properties["Edit"].Equals(false.ToString(), StringComparison.InvariantCultureIgnoreCase));
    }

    /// <summary>
    /// Always builds the Nodes form of the edit URL; derived classes can override this to pass
    /// another type.
    /// </summary>
    public override string EditURL
    {
        get { return CreateEditUrl(EditNetObjectType.Nodes); }
    }

    #region Format String Helper Methods

    public string FormatPercentLoss(object value)
    {
        try
        {
            return FormatHelper.GetPercentFormat(Convert.ToDouble(value),
                                                 PacketLossError.SettingValue, PacketLossWarning.SettingValue);
        }
        catch
        {
            return String.Empty;
        }
    }

    /// <summary>
    /// Uses the same packet-loss thresholds as FormatPercentLoss and differs only in asking
    /// FormatHelper for the bar form.
    /// </summary>
    public string FormatPercentLossBar(object value)
    {
        try
        {
            return FormatHelper.GetPercentBarFormat(Convert.ToDouble(value),
                                                    PacketLossError.SettingValue, PacketLossWarning.SettingValue);
        }
        catch
        {
            return String.Empty;
        }
    }

    public string FormatResponseTime(object value)
    {
        try
        {
            // Unlike the percentage helpers, this one converts its thresholds to double before the
            // call, as the errors and discards helpers also do.
            return FormatHelper.GetResponseTime(
                Convert.ToDouble(value),
                Convert.ToDouble(ResponseTimeError.SettingValue), Convert.ToDouble(ResponseTimeWarning.SettingValue));
        }
        catch
        {
            return String.Empty;
        }
    }

    public string FormatCPULoad(object value)
    {
        try
        {
            return FormatHelper.GetPercentFormat(Convert.ToDouble(value),
                                                 CPULoadError.SettingValue, CPULoadWarning.SettingValue);
        }
        catch
        {
            return String.Empty;
        }
    }

    public string FormatCPULoadBar(object value)
    {
        try
        {
            return FormatHelper.GetPercentBarFormat(Convert.ToDouble(value),
                                                    CPULoadError.SettingValue, CPULoadWarning.SettingValue);
        }
        catch
        {
            return String.Empty;
        }
    }

    public string FormatPercentMemoryUsed(object value)
    {
        try
        {
            return FormatHelper.GetPercentFormat(Convert.ToDouble(value),
                                                 PercentMemoryError.SettingValue, PercentMemoryWarning.SettingValue);
        }
        catch
        {
            return String.Empty;
        }
    }

    public string FormatPercentMemoryUsedBar(object value)
    {
        try
        {
            return FormatHelper.GetPercentBarFormat(Convert.ToDouble(value),
                                                    PercentMemoryError.SettingValue, PercentMemoryWarning.SettingValue);
        }
        catch
        {
            return String.Empty;
        }
    }

    public string FormatPercentUtil(object value)
    {
        try
        {
            return FormatHelper.GetPercentFormat(Convert.ToDouble(value),
                                                 IfPercentUtilizationError.SettingValue,
                                                 IfPercentUtilizationWarning.SettingValue);
        }
        catch
        {
            return String.Empty;
        }
    }

    public string FormatPercentUtilBar(object value)
    {
        try
        {
            return FormatHelper.GetPercentBarFormat(Convert.ToDouble(value),
                                                    IfPercentUtilizationError.SettingValue,
                                                    IfPercentUtilizationWarning.SettingValue);
        }
        catch
        {
            return String.Empty;
        }
    }

    /// <summary>
    /// Returns an empty string when show is false. This method has no try/catch, so a data item
    /// that lacks any of the four fields makes the call throw.
    /// </summary>
    public string FormatParamString(object dataItem, bool show)
    {
        if (!show) return String.Empty;

        return FormatHelper.GetNodeParamString(
            DataBinder.Eval(dataItem, "IP_Address").ToString(),
            DataBinder.Eval(dataItem, "DNS").ToString(),
            DataBinder.Eval(dataItem, "SysName").ToString(),
            DataBinder.Eval(dataItem, "GUID").ToString());
    }

    /// <summary>
    /// Same as FormatParamString with InterfaceName and InterfaceIndex added, and with the same
    /// requirement that every field exists.
    /// </summary>
    public string FormatInterfaceParamString(object dataItem, bool show)
    {
        if (!show) return String.Empty;

        return FormatHelper.GetInterfaceParamString(
            DataBinder.Eval(dataItem, "IP_Address").ToString(),
            DataBinder.Eval(dataItem, "DNS").ToString(),
            DataBinder.Eval(dataItem, "SysName").ToString(),
            DataBinder.Eval(dataItem, "GUID").ToString(),
            DataBinder.Eval(dataItem, "InterfaceName").ToString(),
            DataBinder.Eval(dataItem, "InterfaceIndex").ToString());
    }

    /// <summary>
    /// Converts the value with Macros.Convert_To_MBOldStyle, passing the unit and false through
    /// unchanged; any failure gives an empty string.
    /// </summary>
    public string FormatMB(object value, string unit)
    {
        try
        {
            return Macros.Convert_To_MBOldStyle(Convert.ToDouble(value), unit, false);
        }
        catch
        {
            return String.Empty;
        }
    }

    /// <summary>
    /// Errors and discards share the ErrorsDiscards thresholds and differ only in the localized
    /// label passed last.
    /// </summary>
    public string FormatErrors(object value)
    {
        try
        {
            return
                FormatHelper.GetErrorsDiscardsFormat(Convert.ToDouble(value),
                                                     Convert.ToDouble(ErrorsDiscardsError.SettingValue),
                                                     Convert.ToDouble(ErrorsDiscardsWarning.SettingValue),
                                                     Resources.LIBCODE_VB0_8);
        }
        catch
        {
            return String.Empty;
        }
    }

    public string FormatDiscards(object value)
    {
        try
        {
            return
                FormatHelper.GetErrorsDiscardsFormat(Convert.ToDouble(value),
                                                     Convert.ToDouble(ErrorsDiscardsError.SettingValue),
                                                     Convert.ToDouble(ErrorsDiscardsWarning.SettingValue),
                                                     Resources.LIBCODE_VB0_7);
        }
        catch
        {
            return String.Empty;
        }
    }

    /// <summary>
    /// Volume usage is checked against the disk-space thresholds.
    /// </summary>
    public string FormatPercentVolumeUsed(object value)
    {
        try
        {
            return FormatHelper.GetPercentFormat(Convert.ToDouble(value),
                                                 DiskSpaceError.SettingValue, DiskSpaceWarning.SettingValue);
        }
        catch
        {
            return String.Empty;
        }
    }

    public string FormatPercentVolumeUsedBar(object value)
    {
        try
        {
            return FormatHelper.GetPercentBarFormat(Convert.ToDouble(value),
                                                    DiskSpaceError.SettingValue, DiskSpaceWarning.SettingValue);
        }
        catch
        {
            return String.Empty;
        }
    }

    /// <summary>
    /// Negative values give an empty string. The original object, not the converted double, is
    /// formatted: 12.6 with "ms" gives "13 ms", but the string "12.6" ignores the "0" pattern and
    /// gives "12.6 ms".
    /// </summary>
    public string FormatNumber(object value, string unit)
    {
        try
        {
            if (Convert.ToDouble(value) >= 0)
                return string.Format("{0:0} {1}", value, unit);
        }
        catch
        { }

        return String.Empty;
    }

    #endregion
}
}
