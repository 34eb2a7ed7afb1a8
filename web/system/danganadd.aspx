<%@ Page Language="C#" AutoEventWireup="true" Inherits="tormelor.system.danganadd" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>档案信息</title></head>
<body>
    <form id="form1" runat="server">
        <h3>档案信息</h3>
        <p>类型：<asp:RadioButtonList ID="rbllb" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow" AutoPostBack="true" OnSelectedIndexChanged="rbllb_SelectedIndexChanged">
            <asp:ListItem Value="0" Selected="True">无交送人</asp:ListItem><asp:ListItem Value="1">有交送人</asp:ListItem></asp:RadioButtonList></p>
        <p>档案编号：<asp:TextBox ID="txtbianhao" runat="server" /></p>
        <p>档案名称：<asp:TextBox ID="txtdangan" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtdangan" ErrorMessage="档案名称不能为空！" /></p>
        <p>大类：<asp:DropDownList ID="ddlfenlei" runat="server" AppendDataBoundItems="true" AutoPostBack="true" OnSelectedIndexChanged="ddlfenlei_SelectedIndexChanged"><asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList>
            小类：<asp:DropDownList ID="ddlsmallfenlei" runat="server"><asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></p>
        <p>档案柜：<asp:DropDownList ID="ddlangui" runat="server" AppendDataBoundItems="true"><asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList>
            柜室：<asp:DropDownList ID="ddlguishi" runat="server" AppendDataBoundItems="true"><asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></p>
        <p>负责人：<asp:DropDownList ID="ddlfuzeren" runat="server" AppendDataBoundItems="true"><asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList>
            交送人：<asp:DropDownList ID="ddljiaosong" runat="server" AppendDataBoundItems="true"><asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></p>
        <p>备注：<asp:TextBox ID="txtbeizhu" runat="server" TextMode="MultiLine" /></p>
        <p>
            <asp:Button ID="Button1" runat="server" Text="添加" OnClick="Button1_Click" />
            <asp:Button ID="Button2" runat="server" Text="修改" Visible="false" OnClick="Button2_Click" />
            <a href="dangan.aspx">返回列表</a>
            <asp:Label ID="labmsg" runat="server" />
            <asp:HiddenField ID="tempid" runat="server" />
            <asp:HiddenField ID="oldxm" runat="server" />
        </p>
    </form>
</body>
</html>
