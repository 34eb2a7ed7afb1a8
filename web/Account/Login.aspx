<%@ Page Language="C#" AutoEventWireup="true" Inherits="dangan.Account.Login" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>登录</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Login ID="LoginUser" runat="server" TitleText="登录" UserNameLabelText="用户名：" PasswordLabelText="密码："
            RememberMeText="下次记住我" LoginButtonText="登录" FailureText="登录失败，用户名或密码错误，请重试。"
            UserNameRequiredErrorMessage="请输入用户名。" PasswordRequiredErrorMessage="请输入密码。" />
        <asp:HyperLink ID="RegisterHyperLink" runat="server" Text="注册新用户" />
    </form>
</body>
</html>
