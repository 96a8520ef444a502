using System;
using System.Web.UI;
using System.Text;

namespace  DataEntity.WebUI
{
	/// <summary>
	/// BaseForm 整个系统的基类，所有ASP.NET页面均继承此类
	/// </summary>
	public class PageBase :System.Web.UI.Page
	{
		public PageBase()
		{			
		}

		//页面预处理
		protected override void OnInit(EventArgs e)
		{
			// Because this runs in OnInit, before rendering, these tags are written ahead of the
			// page's own markup in the response.
			String strHTML="";

			//把字符集置正确
			strHTML+="<meta http-equiv=\"Content-Type\" content=\"text/html; charset=gb2312\">\n";
			//加载css
			strHTML+="<link href=\"" + Global.APP_PATH + "inc/style.css\" rel=\"stylesheet\" type=\"text/css\">\n";
			//加载JavaScript函数库
			strHTML+="<script language=\"javascript\" src=\"" + Global.APP_PATH + "inc/common.js\"></script>\n\n";

			//输出
			Response.Write(strHTML);

			//注册消息处理方法
			this.Load+=new EventHandler(this.BasePage_Load);
			// The Error event fires for exceptions the page does not handle, and BasePage_Error
			// turns them into the HTML page below.
			this.Error += new EventHandler(this.BasePage_Error);

			base.OnInit(e);
		}

		private void BasePage_Load(object sender, EventArgs e)
		{
		}
		

		//页面出错处理
		protected void BasePage_Error(object sender, EventArgs e)
		{
			// GetLastError returns the exception that raised the Error event.
			Exception exc = Server.GetLastError();
			StringBuilder strHTML=new StringBuilder();

			strHTML.Append("<html>\n");
			strHTML.Append("	<head>\n");
			strHTML.Append("	<meta http-equiv=\"Content-Type\" content=\"text/html; charset=gb2312\">\n");
			strHTML.Append("	<title>页面出错</title>\n");
			strHTML.Append("	</head>\n");
			strHTML.Append("<body>\n");
			strHTML.Append("<table border=\"0\" width=\"98%\" align=\"center\">\n");
			strHTML.Append("	<tr>\n");
			strHTML.Append("		<td align=\"left\">\n");
			strHTML.Append("<font style=\"font-size:30px;font-weight:bold;\">页面出错[Page Error]</font>\n");
			strHTML.Append("<hr size=\"1\">\n");
			//异常的详细信息只给本机的访问者看
			if (Request.IsLocal)
				strHTML.Append("本页尝试所做操作时发生了一个 " + Server.HtmlEncode(exc.GetType().ToString()) + " 类型的异常！<br>\n");              
			strHTML.Append("<b>错误发生于[The error occurred in]：</b>" + Server.HtmlEncode(Request.Url.AbsoluteUri) + "<br>\n");
			if (Request.IsLocal)
			{
				strHTML.Append("<b>错误源[Error Source]：</b>" + Server.HtmlEncode(exc.Source) + " 类型的意外！<br>\n");              
				strHTML.Append("<b>出错信息[Error Message]：</b><font color=\"#cc0000\">" + Server.HtmlEncode(exc.Message) + "</font><br>\n");              
				strHTML.Append("<b>引发异常的方法[Error Method]：</b>" + Server.HtmlEncode(Convert.ToString(exc.TargetSite)) + "<br>\n");              
				strHTML.Append("<hr size=\"1\">\n");
				// The stack trace is encoded first, and then its newlines become <br> so each
				// frame shows on its own line.
				strHTML.Append("<b>堆栈跟踪[Stack Trace]：</b><br>\n" + Server.HtmlEncode(exc.StackTrace).Replace("\n","<br>") + "\n");                            
			}
			strHTML.Append("		</td>\n");
			strHTML.Append("	</tr>\n");
			strHTML.Append("</table>\n");
			strHTML.Append("</body>\n");
			strHTML.Append("</html>\n");

			Response.Write(strHTML.ToString());

			// Clearing the error marks it as handled, so ASP.NET does not show its own error page
			// over this one.
			Server.ClearError();
		}

		//##################################
		//添加JavaScript脚本以执行特定操作
		//##################################

		private string FixMessage(string message)
		{
			// The order of the replacements matters. Backslashes are doubled first, so the escapes
			// added afterwards are not doubled again; for example, a"b\c becomes a\"b\\c. Line
			// breaks are removed rather than escaped, so the message stays on one line. "</"
			// becomes "<\/", so text like "</script>" cannot end the script block.
			message = message.Replace("\\","\\\\");
			message = message.Replace("\r","");
			message = message.Replace("\n","");
			message = message.Replace("\"","\\\"");
			message = message.Replace("'","\\'");
			message = message.Replace("</","<\\/");
			return message;
		}

		/// <summary>
		/// JS弹出窗体
		/// </summary>
		/// <param name="message">要显示的信息</param>
		//添加脚本弹出提示框
		public void JSAlert(String message) 
		{ 
			String strHTML="<script language=\"JavaScript\">\n";
			strHTML+= "\talert(\"" + FixMessage(message) + "\");\n";
			strHTML+="</script>\n";
			Response.Write(strHTML);
		}

		/// <summary>
		/// 弹出窗体
		/// </summary>
		/// <param name="message">要显示的信息</param>
		//添加脚本弹出提示框同时继续URL操作
		public void JSAlertAndRedirect(String message,String RedirectUrl) 
		{ 
			String strHTML="<script language=\"JavaScript\">\n";
			strHTML+= "\talert(\"" + FixMessage(message) + "\");\n";
			strHTML+= "\twindow.location = \"" + RedirectUrl + "\";\n";
			strHTML+="</script>\n";
			Response.Write(strHTML);
		}

		/// <summary>
		/// JS提示返回
		/// </summary>
		/// <param name="message">要显示的信息</param>
		public void JSAlertAndGoback(String message) 
		{ 
			String strHTML="<script language=\"JavaScript\">\n";
			strHTML+= "\talert(\"" + FixMessage(message) + "\");\n";
			// history.go(-1) sends the browser back to the previous page after the alert is
			// dismissed.
			strHTML+= "\twindow.history.go(-1);\n";
			strHTML+="</script>\n";
			Response.Write(strHTML);
		}

		/// <summary>
		/// JS弹出窗体同时关闭当前窗体
		/// </summary>
		/// <param name="message">要显示的信息</param>
		//添加脚本弹出提示框然后关闭自身
		public void JSAlertAndClose(String message) 
		{ 
			String strHTML="<script language=\"JavaScript\">\n";
			strHTML+="\talert(\"" + FixMessage(message) + "\");\n";
			strHTML+="\twindow.close();\n";
			strHTML+="</script>\n";
			Response.Write(strHTML);
		}

		/// <summary>
		/// JS弹出窗体同时显示消息
		/// </summary>
		/// <param name="message">要显示的信息</param>
		//添加脚本弹出提示框，并显示消息
		public void JSAlertAndShow(String message)
		{
			// Shows the alert first, and then writes a table with a fixed title row, a row
			// containing the message and an empty footer row.
			JSAlert(message);

			String strHTML="<table class=\"itable\" width=\"100%\" align=\"center\">\n";
			strHTML+="	<tr>\n";
			strHTML+="		<td class=\"ith01\" align=\"center\"><font class=\"ititle01\">公司奖项评审系统</font></td>\n";			
			strHTML+="	</tr>\n";

			strHTML+="	<tr>\n";
			strHTML+="		<td align=\"center\">\n";
			strHTML+="			" + message + "\n";
			strHTML+="		</td>\n";
			strHTML+="	</tr>\n";
			
			strHTML+="	<tr>\n";
			strHTML+="		<td class=\"ith01\" align=\"center\">&nbsp;</td>\n";			
			strHTML+="	</tr>\n";
			
			strHTML+="</table>\n";

			Response.Write(strHTML);
		}

		/// <summary>
		/// 关闭页面
		/// </summary>
		public void JSCloseSelf() 
		{
			String strHTML="<script language=\"JavaScript\">\n";
			strHTML+="	window.close();\n";
			strHTML+="</script>\n";
			Response.Write(strHTML);
		}

		/// <summary>
		/// 关闭页面并重新家加载父窗体
		/// </summary>
		public void JSCloseSelfAndReloadParent() 
		{
			String strHTML="<script language=\"JavaScript\">\n";
			// window.parent is the containing frame's window; for a top-level window it is the
			// window itself. That window is reloaded, and then the current window closes.
			strHTML+="	window.parent.location.reload();\n";
			strHTML+="	window.close();\n";
			strHTML+="</script>\n";
			Response.Write(strHTML);
		}
	}
}
