<%@ Page Language="C#" AutoEventWireup="true" Inherits="SharePointScan.Layouts.SharePointScan.RecognitionFilePage" %>
<html>
<head><title>Распознавание документа</title></head>
<body>
<form id="form1" runat="server">
  <p><asp:Label ID="Information" runat="server" Text="Документ поставлен в очередь для распознавания" /></p>
  <asp:PlaceHolder ID="Placeholder1" runat="server"><asp:Button ID="BtnOk" runat="server" Text="ОК" OnClientClick="window.history.back(); return false;" /></asp:PlaceHolder>
</form>
</body>
</html>
