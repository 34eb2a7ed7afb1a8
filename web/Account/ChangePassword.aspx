<%@ Page Language="C#" AutoEventWireup="true" Inherits="dangan.Account.ChangePassword" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>修改密码</title></head>
<body>
    <form id="form1" runat="server">
        <asp:ChangePassword ID="ChangeUserPassword" runat="server" SuccessPageUrl="~/Account/ChangePasswordSuccess.aspx"
            ChangePasswordTitleText="修改密码" PasswordLabelText="旧密码：" NewPasswordLabelText="新密码："
            ConfirmNewPasswordLabelText="确认新密码：" ChangePasswordButtonText="修改密码" CancelButtonText="取消"
            ChangePasswordFailureText="旧密码不正确或新密码无效，新密码至少 {0} 位。"
            PasswordRequiredErrorMessage="请输入旧密码。" NewPasswordRequiredErrorMessage="请输入新密码。"
            ConfirmPasswordRequiredErrorMessage="请确认新密码。" ConfirmPasswordCompareErrorMessage="两次输入的新密码不一致。">
            <%-- Mono 的 ChangePassword 不转到 SuccessPageUrl，改完密码显示此模板 --%>
            <SuccessTemplate>您的密码已修改成功。<a href="ChangePasswordSuccess.aspx">继续</a></SuccessTemplate>
        </asp:ChangePassword>
    </form>
</body>
</html>
