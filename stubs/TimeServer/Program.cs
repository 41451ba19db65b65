// Stand-in for the two web time services the main menu asks: answers any path with the current UTC time.
using System;
using System.Net;
using System.Text;

int port = args.Length > 0 ? int.Parse(args[0]) : 8123;
var listener = new HttpListener();
listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
listener.Start();
Console.WriteLine("Time server listening on http://127.0.0.1:" + port + "/");
while (true)
{
    var context = listener.GetContext();
    byte[] body = Encoding.UTF8.GetBytes(DateTime.UtcNow.ToString("o"));
    context.Response.ContentType = "text/plain";
    context.Response.ContentLength64 = body.Length;
    context.Response.OutputStream.Write(body);
    context.Response.Close();
}
