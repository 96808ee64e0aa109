<%@ Page Language="C#" AutoEventWireup="true" Inherits="SharePointScan.Layouts.SharePointScan.JournalOfRecognition" %>
<html>
<head><title>Журнал распознавания</title></head>
<body>
<form id="form1" runat="server">
  <asp:ListView ID="JournalRecognition" runat="server" Visible="false">
    <LayoutTemplate>
      <table id="journal">
        <tr><th>Дата</th><th>Документ</th><th>Результат</th></tr>
        <asp:PlaceHolder ID="itemPlaceholder" runat="server" />
      </table>
    </LayoutTemplate>
    <ItemTemplate>
      <tr><td><%# Eval("Date") %></td><td><%# HttpUtility.HtmlEncode(Eval("FileRef")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Result")) %></td></tr>
    </ItemTemplate>
    <EmptyDataTemplate><p>Нет распознанных документов</p></EmptyDataTemplate>
  </asp:ListView>
  <asp:ListView ID="JournalNotRecognition" runat="server" Visible="false">
    <LayoutTemplate>
      <table id="queue">
        <tr><th>Документ</th><th>Состояние</th></tr>
        <asp:PlaceHolder ID="itemPlaceholder" runat="server" />
      </table>
    </LayoutTemplate>
    <ItemTemplate>
      <tr><td><%# HttpUtility.HtmlEncode(Eval("FileRef")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Result")) %></td></tr>
    </ItemTemplate>
    <EmptyDataTemplate><p>Нет документов в очереди</p></EmptyDataTemplate>
  </asp:ListView>
</form>
</body>
</html>
