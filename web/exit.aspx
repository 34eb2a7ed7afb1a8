<%@ Page Language="C#" AutoEventWireup="true" Inherits="torvono.exit" %>
