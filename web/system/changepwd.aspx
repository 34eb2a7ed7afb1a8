<%@ Page Language="C#" AutoEventWireup="true" Inherits="wuzi.system.changepwd" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>修改密码</title></head>
<body>
    <form id="form1" runat="server">
        <table>
            <tr><td>用户名：</td><td><asp:Label ID="lblxm" runat="server" /></td></tr>
            <tr><td>原密码：</td><td><asp:TextBox ID="txtoldpwd" runat="server" TextMode="Password" /><asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtoldpwd" ErrorMessage="原密码必须输入！" /></td></tr>
            <tr><td>新密码：</td><td><asp:TextBox ID="txtpwd" runat="server" TextMode="Password" /></td></tr>
            <tr><td>确认新密码：</td><td><asp:TextBox ID="txtpwd1" runat="server" TextMode="Password" /><asp:CompareValidator ID="CompareValidator1" runat="server" ControlToValidate="txtpwd1" ControlToCompare="txtpwd" ErrorMessage="两次密码输入不一致！" /></td></tr>
        </table>
        <asp:Button ID="Button1" runat="server" Text="修改" OnClick="Button1_Click" />
        <asp:Label ID="labmsg" runat="server" />
    </form>
</body>
</html>
