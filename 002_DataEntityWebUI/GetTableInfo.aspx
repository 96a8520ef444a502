<%@ Page language="c#" Codebehind="src/GetTableInfo.aspx.cs" AutoEventWireup="false" Inherits="DataEntity.WebUI.GetTableInfo" %>
<HTML>
	<HEAD>
		<title>GetTableInfo</title>
	</HEAD>
	<body>
		<form id="Form1" method="post" runat="server">
			<asp:DataGrid id="GridList01" runat="server"></asp:DataGrid><br>
			<asp:TextBox id="txtTblName" runat="server"></asp:TextBox>
			<asp:Button id="btnCreate" runat="server" Text="Create"></asp:Button><br>
			<asp:DataGrid id="GridList02" runat="server"></asp:DataGrid><br>
			<asp:TextBox id="txtCode" runat="server" TextMode="MultiLine" Rows="20" Columns="80"></asp:TextBox>
		</form>
	</body>
</HTML>
