<%@ Page Language="C#" AutoEventWireup="true" Inherits="wuzi.system.menugl" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>菜单管理</title></head>
<body>
    <form id="form1" runat="server">
        <table>
            <tr>
                <td valign="top"><asp:TreeView ID="TreeView1" runat="server" OnSelectedNodeChanged="TreeView1_SelectedNodeChanged" /></td>
                <td valign="top">
                    上级菜单：<asp:Label ID="lblPname" runat="server" /><br />
                    菜单名称：<asp:TextBox ID="txtname" runat="server" /><br />
                    链接地址：<asp:TextBox ID="txturl" runat="server" /><br />
                    排序：<asp:TextBox ID="txtpx" runat="server" /><br />
                    <asp:Button ID="Button5" runat="server" Text="添加顶级菜单" OnClick="Button2_Click" />
                    <asp:Button ID="Button6" runat="server" Text="添加子菜单" OnClick="Button1_Click" />
                    <asp:Button ID="Button7" runat="server" Text="修改" OnClick="Button3_Click" />
                    <asp:Button ID="Button8" runat="server" Text="删除" OnClick="btnDel_Click" />
                    <asp:Label ID="lblMsg" runat="server" ForeColor="Red" />
                    <input type="hidden" id="Hidden1" runat="server" />
                    <input type="hidden" id="Hidden2" runat="server" />
                </td>
            </tr>
        </table>
    </form>
</body>
</html>
