<%@ Page Language="C#" AutoEventWireup="true" Inherits="dangan.Account.ChangePasswordSuccess" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>修改密码</title></head>
<body>
    <h2>修改密码</h2>
    <p>您的密码已修改成功。</p>
</body>
</html>
