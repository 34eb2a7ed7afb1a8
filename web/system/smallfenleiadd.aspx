<%@ Page Language="C#" AutoEventWireup="true" Inherits="tormelor.system.smallfenleiadd" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>档案小类</title></head>
<body>
    <form id="form1" runat="server">
        <h3>档案小类</h3>
        <p>编号：<asp:TextBox ID="txtbianhao" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtbianhao" ErrorMessage="小类编号不能为空！" /></p>
        <p>所属大类：<asp:DropDownList ID="ddlfenlei" runat="server" /></p>
        <p>小类名称：<asp:TextBox ID="txtsmallfenlei" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtsmallfenlei" ErrorMessage="小类名称不能为空！" /></p>
        <asp:Button ID="Button1" runat="server" Text="添加" OnClick="Button1_Click" />
        <asp:Button ID="Button2" runat="server" Text="修改" OnClick="Button2_Click" Visible="false" />
        <a href="smallfenlei.aspx">返回列表</a>
        <asp:Label ID="labmsg" runat="server" />
        <asp:HiddenField ID="tempid" runat="server" />
        <asp:HiddenField ID="hidsmallfenlei" runat="server" />
    </form>
</body>
</html>
