/*
 * Drives the deployed web site over HTTP, taking the base URL from the Site.Url setting and
 * decoding pages as GB2312. Get fetches a page; Click posts the page's hidden fields back with one
 * button name, as a browser postback would. FourButtons chains the insert, select, update and
 * delete clicks, feeding each response into the next so the state fields stay current. A last test
 * runs a PageBase page in a separate application domain for a non-local visitor.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using DataEntity.ORM;
using DataEntity.WebUI;
using Sol.Model;
using Xunit;

namespace DataEntity.Tests
{
	/// <summary>
	/// 经 nginx 和 fastcgi-mono-server4 提供的网站（scripts/run.sh 启动）上的页面
	/// </summary>
	public class SiteTests
	{
		private static readonly string SiteUrl = ConfigurationSettings.AppSettings["Site.Url"];
		private static readonly Encoding Gb2312 = Encoding.GetEncoding("gb2312");

		public SiteTests()
		{
			// The pages insert the fixed key XXX, so a leftover row would make the first insert
			// fail with a duplicate key.
			new ObjectOperator().Remove(typeof(RightEntity), "RIGHT_ID = 'XXX'");
		}

		private static string Get(string page)
		{
			WebClient client = new WebClient();
			client.Encoding = Gb2312;
			return client.DownloadString(SiteUrl + page);
		}

		/// <summary>
		/// 带上页面的隐藏字段（视图状态、事件验证）按下一个按钮
		/// </summary>
		private static string Click(string page, string html, string button)
		{
			NameValueCollection form = new NameValueCollection();
			// The pattern depends on the attribute order type, name, id, value as the page renders
			// it; values are HTML-decoded so the form posts the raw state text.
			foreach (Match m in Regex.Matches(html, "<input type=\"hidden\" name=\"(\\w+)\" id=\"\\w+\" value=\"([^\"]*)\""))
				form[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
			// The posted value drops the first three letters of the name: btnInsert posts Insert.
			form[button] = button.Substring(3);
			WebClient client = new WebClient();
			// UploadValues returns raw bytes, so the response is decoded here explicitly.
			return Gb2312.GetString(client.UploadValues(SiteUrl + page, form));
		}

		private static void FourButtons(string page)
		{
			string html = Get(page);
			html = Click(page, html, "btnInsert");
			Assert.Contains("<td>XXX</td><td>XXX VALUE</td><td>1</td>", html);
			html = Click(page, html, "btnSelect");
			Assert.Contains("<td>XXX</td><td>XXX VALUE</td><td>1</td>", html);
			Assert.Contains("reader.GetString(0) = XXX<br>", html);
			html = Click(page, html, "btnUpdate");
			Assert.Contains("<td>XXX</td><td>这是一个测试修改过的值</td><td>1</td>", html);
			Assert.DoesNotContain("更新失败", html);
			html = Click(page, html, "btnDelete");
			Assert.DoesNotContain("<td>XXX</td>", html);
		}

		[Fact]
		public void DefaultPageFourButtons()
		{
			FourButtons("default.aspx");
		}

		[Fact]
		public void TestPageFourButtons()
		{
			FourButtons("test.aspx");
		}

		[Fact]
		public void PageBaseWritesHeadAndErrorPage()
		{
			string html = Get("default.aspx");
			Assert.StartsWith("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=gb2312\">\n<link href=\"/inc/style.css\"", html);
			Assert.Contains(".itable", Get("inc/style.css"));

			// Inserting twice in a row hits the key constraint, and the error page shows the
			// database's duplicate key message.
			html = Click("default.aspx", Click("default.aspx", html, "btnInsert"), "btnInsert");
			Assert.Contains("页面出错[Page Error]", html);
			Assert.Contains("duplicate key", html);
		}

		/// <summary>
		/// 在另一个有应用程序路径的应用程序域里，以非本机的请求运行一个 PageBase 页面：
		/// Init 事件照常触发，出错页不给出异常的详细信息
		/// </summary>
		[Fact]
		public void PageBaseInitAndErrorPageForRemoteVisitor()
		{
			AppDomain domain = AppDomain.CreateDomain("PageBase", null, AppDomain.CurrentDomain.SetupInformation);
			domain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
			domain.SetData(".appVPath", "/");
			try
			{
				domain.DoCallBack(RunRemotePage);
				Assert.Equal(true, domain.GetData("init"));
				string html = (string)domain.GetData("output");
				Assert.Contains("页面出错[Page Error]", html);
				// The exception text thrown in Load must not reach a remote visitor.
				Assert.DoesNotContain("T_SECRET", html);
			}
			finally
			{
				AppDomain.Unload(domain);
			}
		}

		private static void RunRemotePage()
		{
			PageBase page = new PageBase();
			page.Init += delegate { AppDomain.CurrentDomain.SetData("init", true); };
			// Throwing in Load forces the error page.
			page.Load += delegate { throw new Exception("T_SECRET"); };
			StringWriter output = new StringWriter();
			HttpContext context = new HttpContext(new RemoteRequest(output));
			page.ProcessRequest(context);
			// Flushing pushes the buffered response into the StringWriter before it is read.
			context.Response.Flush();
			AppDomain.CurrentDomain.SetData("output", output.ToString());
		}

		/// <summary>
		/// 来自另一台机器的请求
		/// </summary>
		private class RemoteRequest : SimpleWorkerRequest
		{
			public RemoteRequest(TextWriter output) : base("default.aspx", "", output)
			{
			}

			public override string GetRemoteAddress()
			{
				// A non-loopback address makes the request count as coming from another machine.
				return "192.0.2.1";
			}
		}
	}
}
