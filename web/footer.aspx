<%@ Page Language="C#" AutoEventWireup="true" Inherits="tormelor.footer" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>档案管理系统</title></head>
<body>
    <div style="text-align:center">档案管理系统 版权所有</div>
</body>
</html>
