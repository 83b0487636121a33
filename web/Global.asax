<%@ Application Language="C#" %>
<script runat="server">
    // Logging from web.config's log4net section, then the module loader (orion.config and each /Orion/X/X.config).
    void Application_Start(object sender, EventArgs e)
    {
        ValteMex.Logging.Log.Configure(null);
        ValteMex.Orion.Web.OrionModuleManager.Initialize(Server.MapPath("~/Orion"), string.Empty);
    }
</script>
