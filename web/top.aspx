<%@ Page Language="C#" AutoEventWireup="true" Inherits="tormelor.top" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>档案管理系统</title></head>
<body>
    <form id="form1" runat="server">
        <h2 style="display:inline">档案管理系统</h2>
        <a href="main.aspx" target="_top">首页</a> | <a href="exit.aspx" target="_top">退出</a>
    </form>
</body>
</html>
