<%@ Application Codebehind="src/Global.aspx.cs" Inherits="DataEntity.WebUI.Global" %>
