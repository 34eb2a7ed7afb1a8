<%@ Page Language="C#" AutoEventWireup="true" Inherits="wuzi.system.config" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>系统设置</title></head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <table>
                    <tr><td>单位名称：</td><td><asp:TextBox ID="danwei" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="danwei" ErrorMessage="单位名称不能为空！" /></td></tr>
                    <tr><td>负责人：</td><td><asp:TextBox ID="lingdao" runat="server" /></td></tr>
                    <tr><td>电话：</td><td><asp:TextBox ID="tel" runat="server" /></td></tr>
                    <tr><td>传真：</td><td><asp:TextBox ID="fax" runat="server" /></td></tr>
                    <tr><td>电子邮件：</td><td><asp:TextBox ID="email" runat="server" /></td></tr>
                    <tr><td>地址：</td><td><asp:TextBox ID="address" runat="server" /></td></tr>
                    <tr><td>允许登录的IP：</td><td><asp:TextBox ID="ipconfig" runat="server" />（如 192.168.*.*，多个用 | 分隔）</td></tr>
                </table>
                <asp:Button ID="Button1" runat="server" Text="保存" OnClick="Button1_Click" />
                <asp:Label ID="lblmsg" runat="server" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
