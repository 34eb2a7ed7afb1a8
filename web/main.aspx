<%@ Page Language="C#" AutoEventWireup="true" Inherits="wuzi.main" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>档案管理系统</title></head>
<frameset rows="60,*,30" frameborder="0">
    <frame src="top.aspx" name="topFrame" scrolling="no" noresize="noresize" />
    <frameset cols="180,*">
        <frame src="left.aspx" name="leftFrame" />
        <frame src="about:blank" name="rightFrame" />
    </frameset>
    <frame src="footer.aspx" name="bottomFrame" scrolling="no" noresize="noresize" />
</frameset>
</html>
