<%@ Page Language="C#" AutoEventWireup="true" EnableEventValidation="false" Inherits="tormelor.system.zhigong" %>
<%@ Register Src="~/fenye.ascx" TagName="fenye" TagPrefix="uc1" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>职工信息</title></head>
<body>
    <form id="form1" runat="server">
        <h3>职工信息</h3>
        <asp:CheckBox ID="CheckBox2" runat="server" Text="全选" AutoPostBack="true" OnCheckedChanged="CheckBox2_CheckedChanged" />
        <asp:LinkButton ID="lbadd" runat="server" PostBackUrl="zhigongadd.aspx">添加</asp:LinkButton>
        <asp:LinkButton ID="lbdel" runat="server" OnClick="LinkButton1_Click">删除所选</asp:LinkButton>
        <asp:LinkButton ID="lbadd0" runat="server" OnClick="lbadd0_Click">从Excel导入</asp:LinkButton>
        <asp:LinkButton ID="lbout" runat="server" OnClick="lbout_Click">导出到Excel</asp:LinkButton>
        <asp:GridView ID="gdv" runat="server" AutoGenerateColumns="false" AllowSorting="true" OnSorting="gdv_Sorting"
            AllowPaging="true" OnRowDeleting="gdv_RowDeleting">
            <PagerSettings Visible="false" />
            <Columns>
                <asp:TemplateField HeaderText="选择"><ItemTemplate><asp:CheckBox ID="CheckBox1" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:BoundField HeaderText="姓名" DataField="userxm" SortExpression="userxm" />
                <asp:BoundField HeaderText="性别" DataField="xb" SortExpression="xb" />
                <asp:BoundField HeaderText="身份证号" DataField="sfcard" SortExpression="sfcard" />
                <asp:BoundField HeaderText="电话" DataField="tel" SortExpression="tel" />
                <asp:BoundField HeaderText="邮箱" DataField="email" SortExpression="email" />
                <asp:BoundField HeaderText="QQ" DataField="qq" SortExpression="qq" />
                <asp:BoundField HeaderText="住址" DataField="zhuzhi" SortExpression="zhuzhi" />
                <asp:HyperLinkField HeaderText="修改" Text="修改" DataNavigateUrlFields="id" DataNavigateUrlFormatString="zhigongadd.aspx?id={0}" />
                <asp:CommandField HeaderText="删除" ShowDeleteButton="true" DeleteText="删除" />
            </Columns>
        </asp:GridView>
        <uc1:fenye ID="fenye1" runat="server" />
    </form>
</body>
</html>
