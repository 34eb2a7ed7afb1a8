<%@ Control Language="C#" AutoEventWireup="true" Inherits="xiaoqu.fenye" %>
<div class="fenye">
    共<asp:Label ID="rec" runat="server" Text="0" />条记录，共<asp:Label ID="lblTotal" runat="server" Text="1" />页
    <asp:Button ID="btnFirstPage" runat="server" Text="首页" CommandArgument="First" OnClick="btnGo_Click" />
    <asp:Button ID="btnPrevPage" runat="server" Text="上一页" CommandArgument="Prev" OnClick="btnGo_Click" />
    <asp:Button ID="btnNextPage" runat="server" Text="下一页" CommandArgument="Next" OnClick="btnGo_Click" />
    <asp:Button ID="btnLastPage" runat="server" Text="尾页" CommandArgument="Last" OnClick="btnGo_Click" />
    转到第<asp:DropDownList ID="ddl_page" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl_page_SelectedIndexChanged" />页
    每页<asp:DropDownList ID="listRowNum" runat="server" AutoPostBack="true" OnSelectedIndexChanged="listRowNum_SelectedIndexChanged">
        <asp:ListItem Value="10">10</asp:ListItem>
        <asp:ListItem Value="20">20</asp:ListItem>
    </asp:DropDownList>条
</div>
