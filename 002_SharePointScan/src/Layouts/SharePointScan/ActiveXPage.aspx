<%@ Page Language="C#" AutoEventWireup="true" Inherits="SharePointScan.Layouts.SharePointScan.ActiveXPage" %>
<html>
<head><title>Модуль сканирования и распознавания</title></head>
<body>
<form id="form1" runat="server">
  <script type="text/javascript">
    var siteUrl = <asp:Literal ID="siteUrl" runat="server" />;
    var listId = <asp:Literal ID="listId" runat="server" />;
    var rootFolder = <asp:Literal ID="rootFolder" runat="server" />;
  </script>
  <asp:Literal ID="SetupActiveX" runat="server" Visible="false"><object id="ScanAppSetup" codebase="ScanApp.cab" width="0" height="0"></object></asp:Literal>
  <asp:Literal ID="RunActiveX" runat="server" Visible="false"><script type="text/javascript">
    try { new ActiveXObject("ScanApp.MainForm"); } catch (e) { }
  </script></asp:Literal>
  <p><asp:Label ID="Information" runat="server" Text="Для сканирования необходимо установить компонент ActiveX" /></p>
  <asp:PlaceHolder ID="Placeholder1" runat="server"><asp:Button ID="BtnOk" runat="server" Text="Установить" OnClick="BtnOn_Click" /></asp:PlaceHolder>
</form>
</body>
</html>
