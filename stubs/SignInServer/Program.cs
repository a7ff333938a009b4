// Stand-in for the sign-in (licence) service, which is a host and is not rebuilt. It listens on
// the editor's sign-in address on this machine and refuses every request: sign-in and licence
// check alike get 403 Forbidden with a JSON message. It holds no key and never makes a licence.
using System;
using System.Net;
using System.Text;

namespace SignInServer
{
    static class Program
    {
        const string Refusal = "{\"status\":\"refused\",\"message\":\"The sign-in service is not available here.\"}";

        /// <summary>
        /// Usage: SignInServer.exe [prefix], prefix defaulting to the editor's GSAuthAPIDomain.
        /// </summary>
        static void Main(string[] args)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(args.Length > 0 ? args[0] : "http://localhost:8087/");
            listener.Start();
            Console.WriteLine("Refusing every sign-in request at {0}", string.Join(" ", listener.Prefixes));

            var body = Encoding.UTF8.GetBytes(Refusal);
            while (true)
            {
                var context = listener.GetContext();
                Console.WriteLine("{0} {1}: refused", context.Request.HttpMethod, context.Request.Url.AbsolutePath);
                context.Response.StatusCode = (int)HttpStatusCode.Forbidden;
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }
    }
}
