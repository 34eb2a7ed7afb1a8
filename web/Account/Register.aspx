<%@ Page Language="C#" AutoEventWireup="true" Inherits="dangan.Account.Register" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>注册</title></head>
<body>
    <form id="form1" runat="server">
        <asp:CreateUserWizard ID="RegisterUser" runat="server" OnCreatedUser="RegisterUser_CreatedUser"
            UserNameLabelText="用户名：" PasswordLabelText="密码：" ConfirmPasswordLabelText="确认密码：" EmailLabelText="电子邮件："
            CreateUserButtonText="注册" ContinueButtonText="继续" CompleteSuccessText="注册成功。"
            UserNameRequiredErrorMessage="请输入用户名。" PasswordRequiredErrorMessage="请输入密码。"
            ConfirmPasswordRequiredErrorMessage="请确认密码。" EmailRequiredErrorMessage="请输入电子邮件。"
            ConfirmPasswordCompareErrorMessage="两次输入的密码不一致。" DuplicateUserNameErrorMessage="该用户名已被注册。"
            InvalidPasswordErrorMessage="密码至少 {0} 位。">
            <WizardSteps>
                <asp:CreateUserWizardStep ID="RegisterUserWizardStep" runat="server" Title="注册新用户" />
                <asp:CompleteWizardStep runat="server" Title="完成" />
            </WizardSteps>
        </asp:CreateUserWizard>
    </form>
</body>
</html>
