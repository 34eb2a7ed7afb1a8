<%@ Page Language="C#" AutoEventWireup="false" Inherits="tormelor.system.zhigonginto" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>导入职工</title></head>
<body>
    <form id="form1" runat="server">
        <h3>从Excel导入职工</h3>
        <p>Excel（.xls）第一行为标题，各列依次为：姓名、性别、身份证号、电话、邮箱、QQ、住址、签名；身份证号已有的行跳过。</p>
        <input type="file" id="FileExcel" runat="server" />
        <asp:Button ID="BtnImport" runat="server" Text="导入" OnClick="BtnImport_Click" />
        <a href="zhigong.aspx">返回列表</a><br />
        <asp:Label ID="LblMessage" runat="server" />
    </form>
</body>
</html>
