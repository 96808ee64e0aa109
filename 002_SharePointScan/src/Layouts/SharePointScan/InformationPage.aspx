<%@ Page Language="C#" AutoEventWireup="true" Inherits="SharePointScan.Layouts.SharePointScan.InformationPage" %>
<html>
<head><title>Сканирование и распознавание</title></head>
<body>
<form id="form1" runat="server">
  <script type="text/javascript">var urlListEdit = [<asp:Literal ID="urlListEdit" runat="server" Visible="false" />][0];</script>
  <asp:Literal ID="redirect" runat="server" Visible="false"><script type="text/javascript">window.location.href = urlListEdit;</script></asp:Literal>
  <p><asp:Label ID="Information" runat="server" /></p>
  <asp:PlaceHolder ID="Placeholder1" runat="server"><asp:Button ID="BtnOk" runat="server" Text="ОК" OnClick="BtnOK_Click" /></asp:PlaceHolder>
</form>
</body>
</html>
