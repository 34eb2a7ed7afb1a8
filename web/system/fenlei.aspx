<%@ Page Language="C#" AutoEventWireup="true" Inherits="wuzi.system.fenlei" %>
<%@ Register Src="~/fenye.ascx" TagName="fenye" TagPrefix="uc1" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>档案大类</title></head>
<body>
    <form id="form1" runat="server">
        <h3>档案大类</h3>
        <asp:CheckBox ID="CheckBox2" runat="server" Text="全选" AutoPostBack="true" OnCheckedChanged="CheckBox2_CheckedChanged" />
        <asp:LinkButton ID="lbadd" runat="server" PostBackUrl="fenleiadd.aspx">添加</asp:LinkButton>
        <asp:LinkButton ID="lbdel" runat="server" OnClick="LinkButton1_Click">删除所选</asp:LinkButton>
        <asp:GridView ID="gdv" runat="server" AutoGenerateColumns="false" AllowSorting="true" OnSorting="gdv_Sorting"
            AllowPaging="true" OnRowDeleting="gdv_RowDeleting">
            <PagerSettings Visible="false" />
            <Columns>
                <asp:TemplateField HeaderText="选择"><ItemTemplate><asp:CheckBox ID="CheckBox1" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:BoundField HeaderText="编号" DataField="bianhao" SortExpression="bianhao" />
                <asp:BoundField HeaderText="大类名称" DataField="fenlei" SortExpression="fenlei" />
                <asp:HyperLinkField HeaderText="修改" Text="修改" DataNavigateUrlFields="id" DataNavigateUrlFormatString="fenleiadd.aspx?id={0}" />
                <asp:CommandField HeaderText="删除" ShowDeleteButton="true" DeleteText="删除" />
            </Columns>
        </asp:GridView>
        <uc1:fenye ID="fenye1" runat="server" />
    </form>
</body>
</html>
