<%@ Page Language="C#" AutoEventWireup="true" Inherits="wuzi.system.manageadd" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>管理员信息</title></head>
<body>
    <form id="form1" runat="server">
        <table>
            <tr><td>用户名：</td><td><asp:TextBox ID="xm" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="xm" ErrorMessage="用户名不能为空！" /></td></tr>
            <tr><td>姓名：</td><td><asp:TextBox ID="userxm" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="userxm" ErrorMessage="姓名不能为空！" /></td></tr>
            <tr><td>性别：</td><td><asp:RadioButtonList ID="xb" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal">
                <asp:ListItem Value="男" Selected="True">男</asp:ListItem><asp:ListItem Value="女">女</asp:ListItem></asp:RadioButtonList></td></tr>
            <tr><td>密码：</td><td><asp:TextBox ID="pwd1" runat="server" TextMode="Password" />（修改时不填则不变）</td></tr>
            <tr><td>确认密码：</td><td><asp:TextBox ID="pwd2" runat="server" TextMode="Password" /><asp:CompareValidator ID="CompareValidator1" runat="server" ControlToValidate="pwd2" ControlToCompare="pwd1" ErrorMessage="两次密码输入不一致！" /></td></tr>
            <tr><td>电话：</td><td><asp:TextBox ID="txttel" runat="server" /></td></tr>
            <tr><td>电子邮件：</td><td><asp:TextBox ID="txtemail" runat="server" /></td></tr>
            <tr><td>QQ：</td><td><asp:TextBox ID="txtqq" runat="server" /></td></tr>
            <tr><td>角色：</td><td><asp:DropDownList ID="ddljueseid" runat="server" /></td></tr>
            <tr><td>锁定：</td><td><asp:RadioButtonList ID="rbllocked" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal">
                <asp:ListItem Value="N" Selected="True">否</asp:ListItem><asp:ListItem Value="Y">是</asp:ListItem></asp:RadioButtonList></td></tr>
        </table>
        <asp:HiddenField ID="tempid" runat="server" />
        <asp:HiddenField ID="oldxm" runat="server" />
        <asp:Button ID="Button1" runat="server" Text="添加" OnClick="Button1_Click" />
        <asp:Button ID="Button2" runat="server" Text="修改" Visible="false" OnClick="Button2_Click" />
        <a href="manage.aspx">返回列表</a>
        <asp:Label ID="labmsg" runat="server" />
    </form>
</body>
</html>
