<%@ Page Language="C#" AutoEventWireup="false" Codebehind="Webform1.aspx.cs" Inherits="MaxReports.WebForm1" %>
<%@ Register TagPrefix="max" Namespace="MaxReports.Report.Taglib" Assembly="MaxReports" %>
<html>
<head><title>MaxReports</title></head>
<body>
<form id="Form1" method="post" runat="server">
  <asp:TextBox id="ParamBeginDate" runat="server" Text="2024-01-01" />
  <asp:TextBox id="ParamEndDate" runat="server" Text="2024-01-31" />
  <asp:CheckBoxList id="ParamProductIDs" runat="server" RepeatDirection="Horizontal">
    <asp:ListItem Value="1" Selected="True">Tea</asp:ListItem>
    <asp:ListItem Value="2">Coffee</asp:ListItem>
    <asp:ListItem Value="3" Selected="True">Juice</asp:ListItem>
  </asp:CheckBoxList>
  <asp:Button id="Button1" runat="server" Text="Show" />
  <max:MaxRepViewer id="MaxRepViewer1" runat="server" width="100%" height="600" />
</form>
</body>
</html>
