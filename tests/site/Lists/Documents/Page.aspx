<%@ Page Language="C#" %>
<%@ Register TagPrefix="sx" Namespace="SYVIREX.UI.WebControls" Assembly="SYVIREX.UI.WebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Rules</title></head>
<body>
<form id="Form" runat="server">
<sx:Today ID="Today" runat="server" Culture="en-US" />
<sx:SiteSearch ID="Search" runat="server" />
<sx:SiteSearch ID="Hidden" runat="server" Visible="false" />
<asp:SiteMapDataSource ID="All" runat="server" />
<asp:SiteMapDataSource ID="Sections" runat="server" ShowStartingNode="false" />
<sx:Menu ID="Menu" runat="server" DataSourceID="All" ExcludeFilter="b" />
<sx:Menu ID="Standard" runat="server" DataSourceID="All" Accessible="false" />
<sx:SiteMapMenu ID="StandardMap" runat="server" DataSourceID="All" />
<sx:SiteMapMenu ID="Plain" runat="server" DataSourceID="Sections" Accessible="true" LevelNumberSelection="1" />
<sx:SiteMapMenu ID="Styled" runat="server" DataSourceID="Sections" Accessible="true" LevelNumberSelection="1" CssClassTopLevelSelected="top-on" CssClassSubLevelSelected="sub-on" />
<sx:SiteMapPath ID="Path" runat="server" />
<sx:SiteMapPath ID="NoTitle" runat="server" ShowPageTitle="false" />
</form>
</body>
</html>
