<%@ Page Language="C#" %>
<%-- Stand-in for SharePoint's list settings page (_layouts/listedit.aspx?List=...): links to the solution's settings. --%>
<html>
<head><title>List settings</title></head>
<body>
  <h1>List settings</h1>
  <a id="scanSettings" href="<%= HttpUtility.HtmlAttributeEncode(Request.ApplicationPath + "/_layouts/SharePointScan/Settings.aspx?List=" + HttpUtility.UrlEncode(Request.QueryString["List"])) %>">Scanning and text recognition settings</a>
</body>
</html>
