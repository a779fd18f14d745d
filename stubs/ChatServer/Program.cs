// Stand-in for the chat-completion (OpenAI) and translation web services: a local HTTP server on
// http://127.0.0.1:<port>/ (port = first argument).
// POST .../v1/chat/completions answers "Reply to: <last user message>" in the chat-completions shape.
// GET or POST /translate with q (or text), source, target (query string, form body or JSON body) answers
// {"translatedText":"[<target>] <text>"}.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ChatServer
{
    class Program
    {
        static int count;

        static void Main(string[] args)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
            listener.Start();
            Console.WriteLine("ChatServer listening on " + args[0]);
            while (true)
            {
                var context = listener.GetContext();
                try
                {
                    Answer(context);
                }
                catch (Exception ex)
                {
                    Write(context, 400, new JObject { ["error"] = new JObject { ["message"] = ex.Message } });
                }
            }
        }

        static void Answer(HttpListenerContext context)
        {
            string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            string path = context.Request.Url.AbsolutePath.TrimEnd('/');
            if (path.EndsWith("/chat/completions"))
            {
                var request = JObject.Parse(body);
                var last = request["messages"].LastOrDefault(m => (string)m["role"] == "user");
                var content = last == null ? null : last["content"];
                string text = content == null ? "" : content.Type == JTokenType.Array
                    ? string.Join("", content.Select(c => (string)c["text"])) : (string)content;
                string reply = "Reply to: " + text;
                int prompt = body.Split(' ').Length, completion = reply.Split(' ').Length;
                Write(context, 200, new JObject
                {
                    ["id"] = "chatcmpl-" + (++count),
                    ["object"] = "chat.completion",
                    ["created"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                    ["model"] = request["model"],
                    ["choices"] = new JArray(new JObject
                    {
                        ["index"] = 0,
                        ["message"] = new JObject { ["role"] = "assistant", ["content"] = reply },
                        ["finish_reason"] = "stop"
                    }),
                    ["usage"] = new JObject { ["prompt_tokens"] = prompt, ["completion_tokens"] = completion, ["total_tokens"] = prompt + completion }
                });
            }
            else if (path == "/translate")
            {
                NameValueCollection query = HttpUtility.ParseQueryString(context.Request.Url.Query, Encoding.UTF8);
                if (body.TrimStart().StartsWith("{"))
                    foreach (var p in JObject.Parse(body).Properties()) query[p.Name] = (string)p.Value;
                else if (body != "")
                    query.Add(HttpUtility.ParseQueryString(body, Encoding.UTF8));
                Write(context, 200, new JObject { ["translatedText"] = "[" + query["target"] + "] " + (query["q"] ?? query["text"]) });
            }
            else
                Write(context, 404, new JObject { ["error"] = new JObject { ["message"] = "not found" } });
        }

        static void Write(HttpListenerContext context, int status, JObject json)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(json.ToString(Formatting.None));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.OutputStream.Close();
        }
    }
}
