<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Print.aspx.cs" Inherits="KBVault.Web.Public.Print" %>
<!DOCTYPE html>
<html>
<head>
    <title>Print</title>
</head>
<body>
    <h1 id="articleTitle" runat="server"></h1>
    <div id="articleContent" runat="server"></div>
</body>
</html>
