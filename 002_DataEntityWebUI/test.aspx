<%@ Page language="c#" Codebehind="src/test.aspx.cs" AutoEventWireup="false" Inherits="DataEntity.WebUI.test" %>
<HTML>
	<HEAD>
		<title>test</title>
	</HEAD>
	<body>
		<form id="Form1" method="post" runat="server">
			<asp:Button id="btnSelect" runat="server" Text="Select"></asp:Button>
			<asp:Button id="btnInsert" runat="server" Text="Insert"></asp:Button>
			<asp:Button id="btnUpdate" runat="server" Text="Update"></asp:Button>
			<asp:Button id="btnDelete" runat="server" Text="Delete"></asp:Button><br>
			<asp:Label id="labMsg" runat="server"></asp:Label>
			<asp:DataGrid id="GridList" runat="server"></asp:DataGrid>
		</form>
	</body>
</HTML>
