<%@ Page Language="C#" %>
<%@ Register TagPrefix="sx" Namespace="SYVIREX.UI.WebControls" Assembly="SYVIREX.UI.WebControls" %>
<sx:SiteMapPath ID="Path" runat="server" />
