<%@ Application Language="C#" %>
<script runat="server">
    // The data layer reads the MMEA database through the portal's ODBC connection setting.
    void Application_Start(object sender, EventArgs e)
    {
        Evtaria.DataAccess.EA.BaseDataManager.SetDatabaseConnection(ConfigurationManager.ConnectionStrings["ConnectionStringMMXSPODBC"].ConnectionString, true);
    }

    void Application_Error(object sender, EventArgs e)
    {
        Evtaria.Web.UI.WebDiagnostics.HandleApplicationError(Application, Server);
    }
</script>
