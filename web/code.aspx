<%@ Page Language="C#" AutoEventWireup="true" Inherits="library.code" %>
