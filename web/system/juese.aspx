<%@ Page Language="C#" AutoEventWireup="true" Inherits="wuzi.juese" %>
<%@ Register Src="~/fenye.ascx" TagName="fenye" TagPrefix="uc1" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>角色管理</title></head>
<body>
    <form id="form1" runat="server">
        <asp:CheckBox ID="CheckBox2" runat="server" Text="全选" AutoPostBack="true" OnCheckedChanged="CheckBox2_CheckedChanged" />
        <asp:LinkButton ID="lbadd" runat="server">添加</asp:LinkButton>
        <asp:LinkButton ID="lbdel" runat="server" OnClick="LinkButton1_Click">删除所选</asp:LinkButton>
        <asp:GridView ID="gdv" runat="server" AutoGenerateColumns="false" AllowSorting="true" OnSorting="gdv_Sorting"
            AllowPaging="true" OnRowDeleting="gdv_RowDeleting">
            <PagerSettings Visible="false" />
            <Columns>
                <asp:TemplateField HeaderText="选择"><ItemTemplate><asp:CheckBox ID="CheckBox1" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="id" HeaderText="编号" SortExpression="ID" />
                <asp:BoundField DataField="juese" HeaderText="角色名称" SortExpression="juese" />
                <asp:BoundField DataField="quanxian" HeaderText="权限级别" SortExpression="quanxian" />
                <asp:HyperLinkField HeaderText="编辑" Text="编辑" />
                <asp:CommandField HeaderText="删除" ShowDeleteButton="true" DeleteText="删除" />
            </Columns>
        </asp:GridView>
        <uc1:fenye ID="fenye1" runat="server" />
    </form>
</body>
</html>
