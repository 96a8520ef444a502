using System.Web;
using System.Web.SessionState;

namespace DataEntity.Util
{
    /// <summary>
    /// Provides connection to the ASP.NET intrinsic objects.
    /// </summary>
    internal class ServerUtil
    {
        /// <summary>Accesses the Request object for the current HTTP request.</summary>
        public static HttpRequest Request
        {
            // HttpContext.Current is null outside an ASP.NET request thread, so every accessor
            // here throws there.
            get { return HttpContext.Current.Request; }
        }
        /// <summary>Accesses the Response object for the current HTTP response.</summary>
        public static HttpResponse Response
        {
            get { return HttpContext.Current.Response; }
        }
        /// <summary>Accesses the Server object for the current HTTP request.</summary>
        public static HttpServerUtility Server
        {
            get { return HttpContext.Current.Server; }
        }
        /// <summary>Accesses the Session object for the current HTTP request.</summary>
        public static HttpSessionState Session
        {
            // This can also be null inside a request when session state is disabled for it.
            get { return HttpContext.Current.Session; }
        }
        /// <summary>Returns the current ApplicationState object.</summary>
        public static HttpApplicationState Application
        {
            get{ return HttpContext.Current.Application; }
        }
    }
}
