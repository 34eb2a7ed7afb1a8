<%@ Page Language="C#" AutoEventWireup="true" EnableEventValidation="false" Inherits="wuzi.system.manage" %>
<%@ Register Src="~/fenye.ascx" TagName="fenye" TagPrefix="uc1" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>管理员管理</title></head>
<body>
    <form id="form1" runat="server">
        <asp:CheckBox ID="CheckBox2" runat="server" Text="全选" AutoPostBack="true" OnCheckedChanged="CheckBox2_CheckedChanged" />
        <asp:LinkButton ID="lbadd" runat="server" PostBackUrl="manageadd.aspx">添加</asp:LinkButton>
        <asp:LinkButton ID="lbdel" runat="server" OnClick="LinkButton1_Click">删除所选</asp:LinkButton>
        <asp:LinkButton ID="LBsuo" runat="server" OnClick="LBsuo_Click">锁定所选</asp:LinkButton>
        <asp:LinkButton ID="LBjie" runat="server" OnClick="LBjie_Click">解锁所选</asp:LinkButton>
        <asp:LinkButton ID="LinkButton2" runat="server" OnClick="LinkButton2_Click1">导出Excel</asp:LinkButton>
        <asp:GridView ID="gdv" runat="server" AutoGenerateColumns="false" AllowSorting="true" OnSorting="gdv_Sorting"
            AllowPaging="true" OnRowDeleting="gdv_RowDeleting">
            <PagerSettings Visible="false" />
            <Columns>
                <asp:TemplateField HeaderText="选择"><ItemTemplate><asp:CheckBox ID="CheckBox1" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="id" HeaderText="编号" SortExpression="ID" />
                <asp:BoundField DataField="xm" HeaderText="用户名" SortExpression="xm" />
                <asp:BoundField DataField="userxm" HeaderText="姓名" SortExpression="userxm" />
                <asp:BoundField DataField="xb" HeaderText="性别" SortExpression="xb" />
                <asp:BoundField DataField="js" HeaderText="角色" SortExpression="js" />
                <asp:BoundField DataField="locked" HeaderText="锁定" SortExpression="locked" />
                <asp:BoundField DataField="logintimes" HeaderText="登录次数" SortExpression="logintimes" />
                <asp:HyperLinkField HeaderText="编辑" Text="编辑" DataNavigateUrlFields="id" DataNavigateUrlFormatString="manageadd.aspx?id={0}" />
                <asp:CommandField HeaderText="删除" ShowDeleteButton="true" DeleteText="删除" />
            </Columns>
        </asp:GridView>
        <uc1:fenye ID="fenye1" runat="server" />
    </form>
</body>
</html>
