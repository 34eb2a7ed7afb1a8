<%@ Page Language="C#" AutoEventWireup="true" Inherits="tormelor.system.dangan" %>
<%@ Register Src="~/fenye.ascx" TagName="fenye" TagPrefix="uc1" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>档案信息</title></head>
<body>
    <form id="form1" runat="server">
        <h3>档案信息</h3>
        <p>
            档案名称<asp:TextBox ID="txtdangan" runat="server" />
            编号<asp:DropDownList ID="ddlbianhao" runat="server" AppendDataBoundItems="true"><asp:ListItem Value="">全部</asp:ListItem></asp:DropDownList>
            大类<asp:DropDownList ID="ddlfenlei" runat="server" AppendDataBoundItems="true" AutoPostBack="true" OnSelectedIndexChanged="ddlfenlei_SelectedIndexChanged"><asp:ListItem Value="">全部</asp:ListItem></asp:DropDownList>
            小类<asp:DropDownList ID="ddlsmallfenlei" runat="server"><asp:ListItem Value="">请选择小类</asp:ListItem></asp:DropDownList>
            类型<asp:DropDownList ID="ddllb" runat="server"><asp:ListItem Value="">全部</asp:ListItem><asp:ListItem Value="0">无交送人</asp:ListItem><asp:ListItem Value="1">有交送人</asp:ListItem></asp:DropDownList>
            <br />
            档案柜<asp:DropDownList ID="ddlangui" runat="server" AppendDataBoundItems="true"><asp:ListItem Value="">全部</asp:ListItem></asp:DropDownList>
            柜室<asp:DropDownList ID="ddlguishi" runat="server" AppendDataBoundItems="true"><asp:ListItem Value="">全部</asp:ListItem></asp:DropDownList>
            负责人<asp:DropDownList ID="ddluserxm" runat="server" AppendDataBoundItems="true"><asp:ListItem Value="">全部</asp:ListItem></asp:DropDownList>
            交送人<asp:DropDownList ID="ddlzhigong" runat="server" AppendDataBoundItems="true"><asp:ListItem Value="">全部</asp:ListItem></asp:DropDownList>
            存档时间<asp:TextBox ID="txtshijian1" runat="server" Width="90" />至<asp:TextBox ID="txtshijian2" runat="server" Width="90" />
            <asp:Button ID="ButtonSel" runat="server" Text="查询" OnClick="ButtonSel_Click" />
        </p>
        <p>
            <asp:CheckBox ID="CheckBox2" runat="server" Text="全选" AutoPostBack="true" OnCheckedChanged="CheckBox2_CheckedChanged" />
            <asp:LinkButton ID="LinkButton1" runat="server" Text="删除所选" OnClick="LinkButton1_Click" />
            <a href="danganadd.aspx">添加档案</a>
        </p>
        <asp:GridView ID="gdv" runat="server" AutoGenerateColumns="false" AllowSorting="true" OnSorting="gdv_Sorting"
            AllowPaging="true" OnRowDeleting="gdv_RowDeleting" EmptyDataText="没有档案">
            <PagerSettings Visible="false" />
            <Columns>
                <asp:TemplateField><ItemTemplate><asp:CheckBox ID="CheckBox1" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="bh" HeaderText="编号" SortExpression="bh" />
                <asp:BoundField DataField="dangan" HeaderText="档案名称" SortExpression="dangan" />
                <asp:BoundField DataField="fenlei" HeaderText="大类" SortExpression="fenlei" />
                <asp:BoundField DataField="smallfenlei" HeaderText="小类" SortExpression="smallfenlei" />
                <asp:BoundField DataField="anguiming" HeaderText="档案柜" SortExpression="anguiming" />
                <asp:BoundField DataField="guishibianhao" HeaderText="柜室" SortExpression="guishibianhao" />
                <asp:BoundField DataField="userxm" HeaderText="负责人" SortExpression="userxm" />
                <asp:BoundField DataField="zhigong" HeaderText="交送人" SortExpression="zhigong" />
                <asp:BoundField DataField="cuntangshijian" HeaderText="存档时间" SortExpression="cuntangshijian" />
                <asp:HyperLinkField Text="修改" DataNavigateUrlFields="id" DataNavigateUrlFormatString="danganadd.aspx?id={0}" />
                <asp:CommandField ShowDeleteButton="true" DeleteText="删除" />
            </Columns>
        </asp:GridView>
        <uc1:fenye ID="fenye1" runat="server" />
    </form>
</body>
</html>
