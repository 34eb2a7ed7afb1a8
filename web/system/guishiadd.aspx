<%@ Page Language="C#" AutoEventWireup="true" Inherits="tormelor.system.guishiadd" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>柜室</title></head>
<body>
    <form id="form1" runat="server">
        <h3>柜室</h3>
        <p>柜室编号：<asp:TextBox ID="txtbianhao" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtbianhao" ErrorMessage="柜室编号不能为空！" /></p>
        <asp:Button ID="Button1" runat="server" Text="添加" OnClick="Button1_Click" />
        <asp:Button ID="Button2" runat="server" Text="修改" OnClick="Button2_Click" Visible="false" />
        <a href="guishi.aspx">返回列表</a>
        <asp:Label ID="labmsg" runat="server" />
        <asp:HiddenField ID="tempid" runat="server" />
        <asp:HiddenField ID="hidbianhao" runat="server" />
    </form>
</body>
</html>
