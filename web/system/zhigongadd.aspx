<%@ Page Language="C#" AutoEventWireup="true" Inherits="tormelor.system.zhigongadd" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>职工信息</title></head>
<body>
    <form id="form1" runat="server">
        <h3>职工信息</h3>
        姓名：<asp:TextBox ID="userxm" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="userxm" ErrorMessage="姓名不能为空！" /><br />
        性别：<asp:RadioButtonList ID="xb" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
            <asp:ListItem Selected="True">男</asp:ListItem>
            <asp:ListItem>女</asp:ListItem>
        </asp:RadioButtonList><br />
        身份证号：<asp:TextBox ID="txtsfcard" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="txtsfcard" ErrorMessage="身份证号不能为空！" /><br />
        电话：<asp:TextBox ID="txttel" runat="server" /><br />
        邮箱：<asp:TextBox ID="txtemail" runat="server" /><br />
        QQ：<asp:TextBox ID="txtqq" runat="server" /><br />
        住址：<asp:TextBox ID="txtzhuzhi" runat="server" /><br />
        签名：<asp:TextBox ID="txtqianming" runat="server" />
        <a href="../uploadtxt.aspx?txtname=txtqianming" target="_blank" rel="opener">上传签名</a><br />
        <asp:HiddenField ID="tempid" runat="server" />
        <asp:HiddenField ID="oldxm" runat="server" />
        <asp:Button ID="Button1" runat="server" Text="添加" OnClick="Button1_Click" />
        <asp:Button ID="Button2" runat="server" Text="修改" OnClick="Button2_Click" Visible="false" />
        <a href="zhigong.aspx">返回列表</a><br />
        <asp:Label ID="labmsg" runat="server" />
    </form>
</body>
</html>
