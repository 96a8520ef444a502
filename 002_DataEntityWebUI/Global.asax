<%@ Application Codebehind="src/Global.asax.cs" Inherits="DataEntity.WebUI.Global" %>
