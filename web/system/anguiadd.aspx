<%@ Page Language="C#" AutoEventWireup="true" Inherits="tormelor.system.anguiadd" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>档案柜</title></head>
<body>
    <form id="form1" runat="server">
        <h3>档案柜</h3>
        <p>编号：<asp:TextBox ID="txtbianhao" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtbianhao" ErrorMessage="档案柜编号不能为空！" /></p>
        <p>档案柜名：<asp:TextBox ID="txtanguiming" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtanguiming" ErrorMessage="档案柜名不能为空！" /></p>
        <asp:Button ID="Button1" runat="server" Text="添加" OnClick="Button1_Click" />
        <asp:Button ID="Button2" runat="server" Text="修改" OnClick="Button2_Click" Visible="false" />
        <a href="angui.aspx">返回列表</a>
        <asp:Label ID="labmsg" runat="server" />
        <asp:HiddenField ID="tempid" runat="server" />
        <asp:HiddenField ID="hidanguiming" runat="server" />
    </form>
</body>
</html>
