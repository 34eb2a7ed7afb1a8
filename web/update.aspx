<%@ Page Language="C#" AutoEventWireup="true" Inherits="caiwusystem.update" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>数据库升级</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Button ID="Button1" runat="server" Text="修改config表（添加 xingzhi、skin 字段）" OnClick="Button1_Click" />
        <asp:Button ID="Button2" runat="server" Text="添加商户表 shanghu" OnClick="Button2_Click" />
        <br />
        <asp:Label ID="Label1" runat="server" />
    </form>
</body>
</html>
