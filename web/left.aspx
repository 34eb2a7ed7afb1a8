<%@ Page Language="C#" AutoEventWireup="true" Inherits="tormelor.left" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>菜单</title></head>
<body>
    <dl><%= strHtml %></dl>
</body>
</html>
