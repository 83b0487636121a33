<%@ Page Language="C#" EnableViewState="false" %>
<%@ Register TagPrefix="igchart" Namespace="Infragistics.WebUI.UltraWebChart" Assembly="Infragistics.WebUI.UltraWebChart" %>
<igchart:SecureImagePipe runat="server" />
