<%@ Page Language="C#" AutoEventWireup="true" Inherits="tormelor.uploadtxt" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>上传文件</title></head>
<body>
    <form id="form1" runat="server">
        <asp:FileUpload ID="FileUpload1" runat="server" />
        <asp:Button ID="upload" runat="server" Text="上传" OnClick="Button1_Click" /><br />
        允许 txt、jpg、gif、png、jpeg 文件，不超过 10000 KB。
    </form>
</body>
</html>
