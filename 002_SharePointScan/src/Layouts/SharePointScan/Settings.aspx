<%@ Page Language="C#" AutoEventWireup="true" Inherits="SharePointScan.Layouts.SharePointScan.Settings" %>
<html>
<head><title>Сканирование и распознавание</title></head>
<body>
<form id="form1" runat="server">
  <script type="text/javascript">
    var dialogOptions = {};
    <asp:Literal ID="urlInformationPage" runat="server" Visible="false" />;
  </script>
  <asp:Literal ID="showDialog" runat="server" Visible="false"><script type="text/javascript">window.location.href = dialogOptions.url;</script></asp:Literal>
  <div>
    <SharePoint:EncodedLiteral ID="EncodedLiteral1" runat="server" Text="Параметры" />
    <SharePoint:ClusteredDirectionalSeparatorArrow ID="ClusteredDirectionalSeparatorArrow1" runat="server" />
    <SharePoint:FormattedStringWithListType ID="FormattedStringWithListType1" runat="server" String="Сканирование и распознавание: {0}" LowerCase="true" />
    <SharePoint:ClusteredDirectionalSeparatorArrow ID="ClusteredDirectionalSeparatorArrow2" runat="server" />
  </div>
  <p>Распознавание текста в графических документах</p>
  <asp:RadioButton ID="radScanYes" runat="server" GroupName="Scan" Text="Да" />
  <asp:RadioButton ID="radScanNo" runat="server" GroupName="Scan" Text="Нет" />
  <p>
    <asp:HyperLink ID="JournalRecognitionFiles" runat="server" Text="Журнал распознанных документов" /><br />
    <asp:HyperLink ID="JournalNotRecognitionFiles" runat="server" Text="Документы в очереди на распознавание" />
  </p>
  <asp:PlaceHolder ID="PlaceHolder1" runat="server"><asp:Button ID="btnSave" runat="server" Text="ОК" OnClick="BtnOK_Click" /></asp:PlaceHolder>
  <asp:PlaceHolder ID="PlaceHolder2" runat="server"><asp:Button ID="btnCancel" runat="server" Text="Отмена" OnClick="BtnCancel_Click" /></asp:PlaceHolder>
</form>
</body>
</html>
