<%@ Page Language="C#" AutoEventWireup="true" Inherits="tormelor._Default" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>档案管理系统 登录</title></head>
<body>
    <form id="form1" runat="server">
        <h2>档案管理系统</h2>
        <p>用户名：<input id="Name" type="text" runat="server" /></p>
        <p>密　码：<input id="Pwd" type="password" runat="server" /></p>
        <p>验证码：<input id="codes" type="text" runat="server" maxlength="4" />
            <img src="code.aspx" alt="验证码" title="看不清，点击换一张" onclick="this.src='code.aspx?'+Math.random()" /></p>
        <p><asp:Button ID="Button1" runat="server" Text="登录" OnClick="Button1_Click" /></p>
    </form>
</body>
</html>
