<%@ Application Codebehind="Global.asax.cs" Inherits="IxbeVex.MvcApplication" Language="C#" %>
